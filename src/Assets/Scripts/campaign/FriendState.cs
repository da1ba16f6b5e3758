/*
 * Runs the friend screen as a state machine. Start enters the init state, which shows the loading
 * indicator and loads the background texture from an asset bundle. The start state then requests
 * the friend list and, on success, starts the scene and enters the main state, which plays the
 * home BGM and passes the stored response to the main controller. A failed request goes back to
 * the home menu. The response is shared between states through respons.
 */
using UnityEngine;
using WebClient;
using WebClient.API;

public class FriendStateCtrl : StateMachineBase<FriendStateCtrl>
{
    [SerializeField]
    protected UITexture background;
    [SerializeField]
    protected FriendMainCtrl main_ctrl;

    /// <summary>
    /// Holds an empty response until FriendDataComplet replaces it with the server's.
    /// </summary>
    protected friendListRespons respons = new friendListRespons();

    protected override void Start()
    {
        SetState<FriendInitState>();
    }

    protected override void OnDestroy()
    {
        // Hides the indicator in case the scene is left while a load or request still has it
        // shown.
        GameSystem.instance.loading_indicator.SetActive( false );
        base.OnDestroy();
    }

    public class FriendInitState : StateBase<FriendStateCtrl>
    {
        readonly string bg_texture_name = "bg_friend";
        public override void OnEnter()
        {
            GameSystem.instance.loading_indicator.SetActive( true );
            BackGroundLoad();
        }
        private void BackGroundLoad()
        {
            GameSystem.instance.assetbundle_loader.LoadAssetBundle( bg_texture_name, LoadBgAsset );
        }

        private void LoadBgAsset( AssetBundle in_asset )
        {
            if ( in_asset != null )
            {
                string[] bundle_name = in_asset.GetAllAssetNames();
                // The texture is the first asset listed in the bundle.
                state_machine_.background.mainTexture = in_asset.LoadAsset<Texture>( bundle_name[ 0 ] );
            }
            else
            {
                Debug.LogError( " LoadBgAsset in in_asset is null " );
            }
            // The start state is entered whether or not the bundle loaded, so a missing background
            // only logs an error.
            state_machine_.SetState<FriendSceneStartState>();
        }
    }
    public class FriendMainState : StateBase<FriendStateCtrl>
    {
        public override void OnEnter()
        {
            Debug.Log( "Friend Main" );
            GameSystem.instance.cri_manager.PlayBGM( "main_bgm", "home" );
            // respons here is the one stored by FriendDataComplet before this state was entered.
            state_machine_.main_ctrl.Initialize( state_machine_.respons );
        }

        public override void OnUpdate()
        {
            
        }

        public override void OnExit()
        {
            Debug.Log("Friend Exit");
        }


        void _backHome()
        {
            GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
        }
    }

    public class FriendSceneStartState : StateBase<FriendStateCtrl>
    {
        public override void OnEnter()
        {
            // The indicator stays shown until either handler runs.
            GameSystem.instance.loading_indicator.SetActive( true );

            var friend_api = new friendAPI();
            friend_api.success_handler = new APIRequest<friendListRespons>.SuccessHandle( FriendDataComplet );
            friend_api.failure_handler = new APIRequest<friendListRespons>.FailureHandle( ResponsError );
            friend_api.Request();

        }

        public override void OnUpdate()
        {

        }

        public override void OnExit()
        {
            
        }

        void FriendDataComplet( friendListRespons res )
        {
            GameSystem.instance.loading_indicator.SetActive( false );

            state_machine_.respons = res;
            state_machine_.respons.friendList = res.friendList;
            state_machine_.respons.applicatList = res.applicatList;
            state_machine_.respons.acceptList = res.acceptList;

            // The main state is set inside the StartScene callback, so it begins only once the
            // scene manager calls it.
            GameSystem.instance.scene_manager.StartScene(() =>
            {
                state_machine_.SetState<FriendMainState>();
            });
        }

        private void ResponsError(WebClient.API.ErrorClass error)
        {
            GameSystem.instance.loading_indicator.SetActive(false);

            Debug.Log( "Friend Respons Error: " + error.message);
            // On error, the message is logged and the user is sent straight to the home menu.
            GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
        }

        

    }
}
