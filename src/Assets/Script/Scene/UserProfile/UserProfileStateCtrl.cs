/*
 * Runs the user profile scene as a chain of states. Start enters Init, which reads an optional
 * UserProfileSetting scene parameter and loads the background asset bundle. SceneStart then
 * requests the player's own profile or another player's, and creates the partner character model.
 * Main hands the stored response to UserProfileMainCtrl. Each state moves on from an asynchronous
 * callback, and SceneStart keeps the loading indicator on until the character is created or a
 * request fails.
 */
using UnityEngine;


using WebClient;
using WebClient.API;

public class UserProfileStateCtrl : StateMachineBase<UserProfileStateCtrl>
{

    /// <summary>
    /// A successful profile request sets one of these; Main uses my_data_res when it is not null
    /// and otherwise other_data_res.
    /// </summary>
    protected usersProfilesRespons my_data_res;
    protected othersProfilesRespons other_data_res;

    [SerializeField]
    private UserProfileMainCtrl main_ctrl;

    [SerializeField]
    private UITexture background;

    [SerializeField]
    private CharaCreateAssistance chara_ctrl;

    [SerializeField]
    private GameObject parent;


    /// <summary>
    /// This default instance stays in use when the scene parameter is absent or has another type.
    /// </summary>
    protected UserProfileSetting profile_setting = new UserProfileSetting();

    public class UserProfileInitState : StateBase<UserProfileStateCtrl>
    {
        private static readonly string duel_bg_texture_name = "bg_courtyard";

        public override void OnEnter()
        {
            GameSystem.instance.loading_indicator.SetActive(true);

            if (GameSystem.instance.scene_manager.GetParameter<object>() != null)
            {
                // The exact GetType comparison means a subclass of UserProfileSetting is not
                // accepted as the parameter.
                if ((GameSystem.instance.scene_manager.GetParameter<object>()).GetType() == typeof(UserProfileSetting))
                {
                    state_machine_.profile_setting = GameSystem.instance.scene_manager.GetParameter<UserProfileSetting>();
                }
            }

            BackGroundLoad();
        }

        public override void OnUpdate()
        {
        }
        public override void OnExit()
        {
            GameSystem.instance.loading_indicator.SetActive(false);
        }

        private void BackGroundLoad()
        {
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(duel_bg_texture_name, LoadBgAsset);
        }

        private void LoadBgAsset(AssetBundle in_asset)
        {
            if (in_asset != null)
            {
                var assets = in_asset.GetAllAssetNames();
                // Takes the first asset name in the bundle as the background texture; a null
                // bundle is only logged, and the scene goes on without a background.
                state_machine_.background.mainTexture = in_asset.LoadAsset<Texture>(assets[0]);
            }
            else
            {
                Debug.LogError(" LoadBgAsset in in_asset is null ");
            }

            // Both branches reach this line, so the state always advances after the load callback.
            state_machine_.SetState<UserProfileSceneStartState>();
        }
    }

    /// <summary>
	/// Main State
	/// 通常処理
	/// </summary>
	public class UserProfileMainState : StateBase<UserProfileStateCtrl>
    {
        /// <summary>
        /// State開始処理
        /// </summary>
        public override void OnEnter()
        {
            Debug.Log("UserProfile Main");

            GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);

            if (state_machine_.my_data_res != null)
            {
                state_machine_.main_ctrl.Initialize<usersProfilesRespons>(state_machine_.profile_setting ,state_machine_.my_data_res);
            }
            else
            {
                state_machine_.main_ctrl.Initialize<othersProfilesRespons>(state_machine_.profile_setting, state_machine_.other_data_res);
            }
        }

        /// <summary>
        /// Update処理
        /// </summary>
        public override void OnUpdate()
        {
        }

        /// <summary>
        /// State終了処理
        /// </summary>
        public override void OnExit()
        {
            Debug.Log("UserProfile Exit");
        }

        private void _backHome()
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.UserProfile);
        }

    }

    public class UserProfileSceneStartState : StateBase<UserProfileStateCtrl>
    {

        public override void OnEnter()
        {
            GameSystem.instance.loading_indicator.SetActive(true);

            UserProfileSetting profile = state_machine_.profile_setting;

            // A negative user_id means the player's own profile; otherwise the id is compared with
            // the logged-in userId as strings. For example, -1, or 1234 when the player's own id
            // is 1234, selects the own-profile API.
            bool is_my_id = profile.user_id < 0 ||
                profile.user_id.ToString() == GameSystem.instance.user_parameter_.user_data_.userId.ToString();

            if (is_my_id)
            {
                usersProfilesAPI api = new usersProfilesAPI();
                api.failure_handler = ResponsError;
                api.success_handler = UserDataLoadComplet;
                api.Request();
            }
            else
            {
                othersProfilesAPI api = new othersProfilesAPI();
                api.failure_handler = ResponsError;
                api.success_handler = UserDataLoadComplet;
                api.Request(profile.user_id.ToString());
            }
        }


        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }

        /// <summary>
        /// Generic handler shared by both APIs. It stores the response in the matching field and
        /// reads the partner's character and costume ids, falling back to 1 and 1 for any other
        /// type. Once the character is created under parent, it hides the indicator, starts the
        /// scene and enters Main.
        /// </summary>
        private void UserDataLoadComplet<T>(T res)
        {
            int chara_id = 1;
            int cos_id = 1;


            if (res is usersProfilesRespons)
            {
                state_machine_.my_data_res = res as usersProfilesRespons;

                chara_id = (res as usersProfilesRespons).response.partner.characterInfo.characterId;
                cos_id = (res as usersProfilesRespons).response.partner.characterCostume.costumeId;
            }
            else if (res is othersProfilesRespons)
            {
                state_machine_.other_data_res = res as othersProfilesRespons;

                chara_id = (res as othersProfilesRespons).response.partner.characterInfo.characterId;
                cos_id = (res as othersProfilesRespons).response.partner.characterCostume.costumeId;
            }
            else
            {
                Debug.LogError("respons type error: " + res.GetType().Name);
            }

            state_machine_.chara_ctrl.CreateCharacter(chara_id, cos_id, state_machine_.parent, () =>
            {
                GameSystem.instance.loading_indicator.SetActive(false);

                GameSystem.instance.scene_manager.StartScene(() =>
                {
                    state_machine_.SetState<UserProfileMainState>();
                });
            });
        }

        /// <summary>
        /// Hides the indicator and shows the error window; only a close with isRecall true leads to
        /// HomeMenu, and otherwise the callback does nothing more.
        /// </summary>
        private void ResponsError(ErrorClass error)
        {
            GameSystem.instance.loading_indicator.SetActive(false);

            GameSystem.instance.error_window.Open(error, false, true, (bool isRecall) =>
            {
                if (isRecall)
                {
                    Debug.Log("Friend Respons Error: " + error.message);

                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                }
                return;
            });
        }
    }
    /// <summary>
    /// Resets the back key and enters the first state.
    /// </summary>
    protected override void Start()
    {
        GameSystem.instance.android_backkey.Reset();

        SetState<UserProfileInitState>();
    }

    /// <summary>
    /// Turns the indicator off so it does not stay on when the scene is destroyed partway through
    /// loading.
    /// </summary>
    protected override void OnDestroy()
    {
        GameSystem.instance.loading_indicator.SetActive(false);

        base.OnDestroy();
    }
}
