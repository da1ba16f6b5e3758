/*
 * Drives the guild ranking scene through three states. Init shows the loading indicator and sets
 * the duel background, either cached or freshly loaded. SceneStart requests the ranking for the
 * current event id and stores the response. It then waits for the scene manager's StartScene
 * callback before switching to Main. Main plays the home BGM and hands the stored data to
 * GuildRankingMainCtrl. Request errors show the error window and return to DuelTop.
 */
using UnityEngine;
using WebClient.API;

public class GuildRankingStateCtrl : StateMachineBase<GuildRankingStateCtrl>
{
    /// <summary>
    /// Shared between states: written by SceneStart's success handler and read when Main is
    /// entered.
    /// </summary>
    protected gvgGuildRankingRespons guild_data;

    [SerializeField]
    protected UITexture background;
    [SerializeField]
    protected GuildRankingMainCtrl main_ctrl;

    /// 背景を取得
    public class GuildRankingInitState : StateBase<GuildRankingStateCtrl>
    {
        public override void OnEnter()
        {
            //ローディング表示
            GameSystem.instance.loading_indicator.SetActive(true);
            //背景を取得
            if (DuelDataManager.Instance.dule_background == null)
            {
                // A load happens only when no background is cached. The state change waits for the
                // callback, so the request starts only after the texture is set.
                DuelDataManager.Instance.LoadBg((Texture texture) =>
                {
                    DuelDataManager.Instance.SetBackground(DuelDataManager.DuelType.duel, texture);
                    state_machine_.background.mainTexture = texture;
                    //背景を設定後に通信開始ステートに遷移
                    state_machine_.SetState<GuildRankingSceneStartState>();
                });
            }
            else
            {
                state_machine_.background.mainTexture = DuelDataManager.Instance.dule_background;
                //背景を設定後に通信開始ステートに遷移
                state_machine_.SetState<GuildRankingSceneStartState>();
            }
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }

    /// シーンのメイン
    public class GuildRankingMainState : StateBase<GuildRankingStateCtrl>
    {
        public override void OnEnter()
        {
            GameSystem.instance.cri_manager.PlayBGM(CRIInfo.cue_sheet.main_bgm.ToString(), CRIInfo.main_bgm.home.ToString(), null, 500);
            state_machine_.main_ctrl.Initialize(state_machine_.guild_data);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            Debug.Log("DuelTop Exit");
        }

        void _backHome()
        {
            GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop, null);
        }
    }

    /// シーンスタートと通信シーケンサ
    public class GuildRankingSceneStartState : StateBase<GuildRankingStateCtrl>
    {
        public override void OnEnter()
        {
            //ローディング表示
            GameSystem.instance.loading_indicator.SetActive(true);

            // The ranking request is keyed by the current event id from
            // DuelDataManager.duel_param.
            gvgGuildRankingAPI _rest_api = new gvgGuildRankingAPI();
            _rest_api.success_handler = Complet;
            _rest_api.failure_handler = ResponsError;
            _rest_api.Request(DuelDataManager.Instance.duel_param.event_id.ToString());
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }

        //レスポンスOK
        private void Complet(gvgGuildRankingRespons res)
        {
            GameSystem.instance.loading_indicator.SetActive(false);

            //取得したランキングデータを格納
            state_machine_.guild_data = res;

            //トップシーンの開始処理が終わったタイミングで、通信シーケンサに通知
            GameSystem.instance.scene_manager.StartScene(() =>
            {
                //シーン開始処理完了後にステート遷移
                state_machine_.SetState<GuildRankingMainState>();
            });
        }

        //エラー表示
        private void ResponsError(WebClient.API.ErrorClass error)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            // Whatever the error window's result, the scene goes back to DuelTop.
            GameSystem.instance.error_window.Open(error, false, true, (bool isRecall) =>
            {
                Debug.LogError("duel Respons Error: " + error.message);
                //デュエルトップに遷移する
                GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop, null);
            });
        }
    }

    /// 初期化
    protected override void Start()
    {
        // Entry point: the scene always begins in the init state.
        this.SetState<GuildRankingInitState>();
    }

    /// 終了
    protected override void OnDestroy()
    {
        //ローディング非表示
        GameSystem.instance.loading_indicator.SetActive(false);
        // The loading indicator is hidden before base teardown so it does not stay visible after
        // leaving the scene.
        base.OnDestroy();
    }
}
