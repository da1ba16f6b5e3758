/*
 * Runs the gacha scene's server calls as a state machine with three nested states: fetching the
 * gacha list, a paid draw and the tutorial draw. Public entry points store callbacks and request
 * parameters on the controller, show loadingObject and then switch state. Each state's OnEnter
 * sends its request, and its success handler writes the results into the controller's fields
 * before calling the stored callback. List results either build the screen through GachaManager
 * or, when a follow-up action is pending, run that action instead. GetData and the Get*Items
 * methods expose the stored results.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaStateControl : StateMachineBase<GachaStateControl>
{
    [SerializeField]
    GachaManager manager;

    [SerializeField]
    SetWeaponModel set_weapon_mode_;

    public GameObject loadingObject;
    System.Action<bool> errorAction;
    System.Action nextAction;
    System.Action drawAction;

    /// <summary>
    /// Latest server results, overwritten by each successful list or draw response.
    /// </summary>
    List<GachaAPIData.Gasha_Data> gashas;
    List<GachaAPIData.GashaLineup_Data> gashaLineups;
    GachaAPIData.Point_List_Data pointList;
    List<GachaAPIData.GachaDrawDate> objects;
    /// <summary>
    /// Tutorial draw results are kept apart from objects and read through GetDrawTutorialItems.
    /// </summary>
    List<GachaAPIData.GachaDrawDate> tutorialObject;
    string gachasId;
    string drawNums;
    bool cost_type_cp_ = false;

    protected override void Start()
    {
        GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", () => { GameSystem.instance.cri_manager.UnloadACB("main_bgm"); }, 500);
        StartCoroutine(set_weapon_mode_.LoadLocator());
        // The tutorial skips the list request and builds the screen from an empty data list.
        if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
        {
            GameSystem.instance.android_backkey.Reset();
            StartCoroutine(manager.GachaCommunication(new GachaAPIData.Gacha_Data_List()));
        }
        else
        {
            loadingObject.SetActive(true);
            SetState<GachaGetList>();
        }
    }
    void SetData()
    {
        // A refresh started by GetList with a follow-up action does not rebuild the screen:
        // drawAction runs first, then the follow-up. Without one, as on the first load from Start,
        // the fetched data goes to GachaManager.
        if (nextAction != null)
        {
            if (drawAction != null)
                drawAction();
            nextAction();
            return;
        }
        GachaAPIData.Gacha_Data_List api = new GachaAPIData.Gacha_Data_List();
        api.gashas = gashas;
        api.gashaLineups = gashaLineups;
        api.pointList = pointList;
        if (drawAction != null)
            drawAction();

        StartCoroutine(manager.GachaCommunication(api));
    }

    public void GetList(System.Action endAction, System.Action action = null)
    {
        loadingObject.SetActive(true);
        drawAction = endAction;
        // Always overwritten, even with null, because SetData uses it to choose between running a
        // pending action and rebuilding the screen.
        nextAction = action;
        SetState<GachaGetList>();
    }

    public void DrawGacha(System.Action action, System.Action<bool> errorAction, bool cost_type_cp, string gachaId, string count)
    {
        loadingObject.SetActive(true);
        this.errorAction = errorAction;
        nextAction = action;
        cost_type_cp_ = cost_type_cp;
        // GachaDraw reads these on enter; the draw count is sent to the request as a string.
        gachasId = gachaId;
        drawNums = count;
        SetState<GachaDraw>();
    }

    public void DrawGachaTutorial(System.Action action)
    {
        loadingObject.SetActive(true);
        nextAction = action;
        SetState<GachaTutorialDraw>();
    }

    /// <summary>
    /// Shared success path for both draw states; nextAction must have been set by DrawGacha or
    /// DrawGachaTutorial.
    /// </summary>
    void DrawEndAction()
    {
        nextAction();
    }

    public GachaAPIData.Gacha_Data_List GetData()
    {
        // Each call builds a new wrapper, but the lists in it are the stored List objects, not
        // copies.
        return new GachaAPIData.Gacha_Data_List() { gashas = this.gashas, gashaLineups = this.gashaLineups, pointList = pointList, objects = this.objects };
    }
    public List<GachaAPIData.GachaDrawDate> GetDrawItems()
    {
        return objects;
    }
    public List<GachaAPIData.GachaDrawDate> GetDrawTutorialItems()
    {
        return tutorialObject;
    }

    public class GachaDraw : StateBase<GachaStateControl>
    {
        WebClient.API.gachaDrawAPI gachas_Data = new WebClient.API.gachaDrawAPI();
        public override void OnEnter()
        {
            Communication();
        }
        void Communication()
        {
            gachas_Data.success_handler = Success;
            gachas_Data.failure_handler = Error;
            gachas_Data.Request(state_machine_.gachasId, state_machine_.drawNums);
        }

        /// <summary>
        /// Only pointList and objects change; gashas and gashaLineups keep the values from the last
        /// list fetch.
        /// </summary>
        void Success(WebClient.API.gachaDrawRespons responce)
        {
            state_machine_.pointList = responce.responce.pointList;
            state_machine_.objects = responce.responce.objects;
            state_machine_.loadingObject.SetActive(false);
            state_machine_.DrawEndAction();
        }

        void Error(WebClient.API.ErrorClass responce)
        {
            // Turns off the loading displays and restores input so the popup or error window can
            // be used.
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            state_machine_.loadingObject.SetActive(false);

            // Codes 2101 to 2103 are capacity errors shown in a plain popup: the costume message
            // is the default, replaced for 2101 (weapons) and 2103 (present box).
            if (responce.code == 2101 || responce.code == 2102 || responce.code == 2103)
            {
                var message = "衣装の所持数がいっぱいなため\nガシャが引けません。\n衣装の所持数を減らすかショップで所持数を増やしてください。";
                if (responce.code == 2101)
                {
                    message = "武装の所持数がいっぱいなため\nガシャが引けません。\n武装の所持数を減らすかショップで所持数を増やしてください。";
                }
                else if (responce.code == 2103)
                {
                    message = "プレゼントボックスの空きが足りないため、\nガシャを引くことができません。\nプレゼントボックスの中身を整理してから再度お試しください。";
                }

                var buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                buttons.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(
                   CommonPopUpWindow.ButtonType.OK,
                   () => 
                   {
                       // OK reports the failure through errorAction(false) and rebinds the back
                       // key to return to the previous scene.
                       state_machine_.errorAction(false);
                       GameSystem.instance.android_backkey.Reset();
                       GameSystem.instance.android_backkey.SetEvent(() => 
                       {
                           GameSystem.instance.cri_manager.PlaySE("common_se", "select");
                           GameSystem.instance.scene_manager.NextScene(GameSystem.instance.scene_manager.previous);
                       });
                   }));

                GameSystem.instance.common_popup_window.Open(message, buttons);
            }
            else
            {
                // Any other error opens the shared error window, whose callback leaves for
                // HomeMenu.
                GameSystem.instance.error_window.Open(responce,false,true,ErrorState);
            }
        }

        void ErrorState(bool result)
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }
    }

    public class GachaTutorialDraw : StateBase<GachaStateControl>
    {
        WebClient.API.gachaTutorialDrawAPI gachas_Data = new WebClient.API.gachaTutorialDrawAPI();
        public override void OnEnter()
        {
            Communication();
        }
        void Communication()
        {
            gachas_Data.success_handler = Success;
            gachas_Data.failure_handler = Error;
            gachas_Data.Request();
        }

        void Success(WebClient.API.gachaTutorialDrawRespons responce)
        {            
            state_machine_.tutorialObject = responce.responce.objects;
            state_machine_.loadingObject.SetActive(false);
            state_machine_.DrawEndAction();
        }

        void Error(WebClient.API.ErrorClass responce)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            // Unlike the paid draw, loadingObject stays on, and each callback from the error
            // window sends the same request again.
            GameSystem.instance.error_window.Open(responce, false, false, ErrorState);
        }

        void ErrorState(bool result)
        {
            Communication();
        }
    }

    public class GachaGetList : StateBase<GachaStateControl>
    {
        WebClient.API.gachaListAPI gachas_Data = new WebClient.API.gachaListAPI();
        public override void OnEnter()
        {
            gachas_Data.success_handler = Success;
            gachas_Data.failure_handler = Error;
            gachas_Data.Request();
        }

        void Success(WebClient.API.gachaListRespons responce)
        {
            // Stores all three lists, then SetData decides whether to rebuild the screen or run a
            // pending action.
            state_machine_.gashas = responce.responce.gashas;
            state_machine_.gashaLineups = responce.responce.gashaLineups;
            state_machine_.pointList = responce.responce.pointList;
            state_machine_.loadingObject.SetActive(false);
            state_machine_.SetData();
        }

        void Error(WebClient.API.ErrorClass responce)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            GameSystem.instance.error_window.Open(responce, false, false, ErrorState);
        }

        void ErrorState(bool result)
        {
            // A failed list fetch goes back to HomeMenu once the error window calls back.
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }
    }
}
