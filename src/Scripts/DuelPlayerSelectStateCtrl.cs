/*
 * Runs the duel player-select scene as a chain of states. The init state sets the background,
 * loading it through DuelDataManager when none is cached. The start state then requests the
 * character list and, after that succeeds, the duel list, scoped to the current event when
 * DuelDataManager.duel_param is set. When the duel list arrives, battle points are updated and the
 * response is stored. Once the scene manager finishes starting the scene, the main state passes
 * both responses to DuelPlayerSelectMainCtrl.Initialize.
 */
using UnityEngine;
using WebClient.Struct;
using WebClient.API;

public class DuelPlayerSelectStateCtrl : StateMachineBase<DuelPlayerSelectStateCtrl>
{
    [SerializeField]
    protected UITexture background;
    [SerializeField]
    protected DuelPlayerSelectMainCtrl main_ctrl;
    /// <summary>
    /// These start as empty objects and are replaced by the API responses before the main state
    /// reads them.
    /// </summary>
    protected duelListRespons duel_user_data = new duelListRespons();
    protected characterListRespons chara_list = new characterListRespons();

    protected override void Start()
    {
        SetState<DuelPlayerSelectInitState>();
    }
    public class DuelPlayerSelectInitState : StateBase<DuelPlayerSelectStateCtrl>
    {
        public override void OnEnter()
        {
            // The loaded texture is stored in DuelDataManager, so later visits take the else
            // branch and move on at once.
            if (DuelDataManager.Instance.dule_background == null)
            {
                DuelDataManager.Instance.LoadBg((texture) =>
                {
                    DuelDataManager.Instance.SetBackground(DuelDataManager.DuelType.duel, texture);
                    state_machine_.background.mainTexture = texture;
                    state_machine_.SetState<DuelPlayerSelectSceneStartState>();
                });
            }
            else
            {
                state_machine_.background.mainTexture = DuelDataManager.Instance.dule_background;
                state_machine_.SetState<DuelPlayerSelectSceneStartState>();
            }

        }
        public override void OnUpdate()
        {

        }
        public override void OnExit()
        {

        }
    }
    public class DuelPlayerSelectMainState : StateBase<DuelPlayerSelectStateCtrl>
    {
        public override void OnEnter()
        {
            Debug.Log("DuelPlayerSelect Main");
            GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home",null,500);
          
            // 諸々表示させる関数
            state_machine_.main_ctrl.Initialize(state_machine_.duel_user_data,state_machine_.chara_list);
        }
        public override void OnUpdate()
        {

        }
        public override void OnExit()
        {
            Debug.Log("DuelPlayerSelect Exit");
        }

        private void _backHome()
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop);
        }
    }
    public class DuelPlayerSelectSceneStartState : StateBase<DuelPlayerSelectStateCtrl>
    {
        public override void OnEnter()
        {
            //キャラ一覧取得
            // キャラクタMAX　レベルの変更・⾃キャラの標準スペック現在値
            characterListAPI api = new characterListAPI();
            api.failure_handler = DuelDataManager.Instance.DuelResponsError;
            // The duel list is requested only inside this success handler, so chara_list is always
            // set before DuelDataComplet can reach the main state.
            api.success_handler = (success) =>
            {
                state_machine_.chara_list = success;
                if (DuelDataManager.Instance.duel_param == null)
                {
                    duelListAPI api_param = new duelListAPI();
                    api_param.success_handler = DuelDataComplet;
                    api_param.failure_handler = DuelDataManager.Instance.DuelResponsError;
                    // An empty string requests the normal duel list; the event branch passes the
                    // event id instead.
                    api_param.Request("");
                }
                else
                {
                    duelListAPI api_event = new duelListAPI();
                    api_event.success_handler = DuelDataComplet;
                    api_event.failure_handler = DuelDataManager.Instance.DuelResponsError;
                    api_event.Request(DuelDataManager.Instance.duel_param.event_id.ToString());
                }
            };
            api.Request();

        }
        public override void OnUpdate()
        {

        }
        public override void OnExit()
        {

        }
        /// <summary>
        /// Applies the list's battle points and stores the response; the main state is entered only
        /// from the StartScene callback.
        /// </summary>
        private void DuelDataComplet(duelListRespons res)
        {
            GameSystem.instance.user_parameter_.setBP(res.userBattlePoint, res.userBattlePointMax);
            GameSystem.instance.user_parameter_.setBpRecoverTime(res.userBattlePointRepairBase);
            state_machine_.duel_user_data = res;
            GameSystem.instance.scene_manager.StartScene(
            () =>
            {
                state_machine_.SetState<DuelPlayerSelectMainState>();
            });
        }
    }
}
