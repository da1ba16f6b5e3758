/*
 * Runs the help scene through states. Init turns the loading indicator on and moves straight to
 * scene start. Scene start asks the scene manager to start the scene and enters the main state
 * from its callback. The main state turns the indicator off and plays the home BGM.
 */
using UnityEngine;
using Common;

/// <summary>
/// ヘルプ画面のステートコントローラ
/// </summary>
public class HelpStateCtrl : StateMachineBase<HelpStateCtrl>
{
    protected override void Start()
    {
        SetState<HelpInitState>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public class HelpInitState : StateBase<HelpStateCtrl>
    {
        public override void OnEnter()
        {
            GameSystem.instance.loading_indicator.SetActive(true);
            // Moves on from inside OnEnter, so the init state does nothing beyond showing the
            // indicator.
            state_machine_.SetState<HelpSceneStartState>();
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }


    /// <summary>
    /// ヘルプメインステート
    /// </summary>
    public class HelpMainState : StateBase<HelpStateCtrl>
    {
        public override void OnEnter()
        {
            // The indicator turned on in HelpInitState is turned off here, after the scene start
            // callback has fired.
            GameSystem.instance.loading_indicator.SetActive(false);
            Debug.Log("Help Main");

            GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            Debug.Log("Help Exit");
        }

        private void _backHome()
        {

            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
        }
    }

    /// <summary>
    /// シーン開始
    /// </summary>
    public class HelpSceneStartState : StateBase<HelpStateCtrl>
    {

        public override void OnEnter()
        {
            GameSystem.instance.scene_manager.StartScene(() =>
            {
                // The main state is entered only when the scene manager reports that the scene has
                // started, so the indicator stays visible until then.
                state_machine_.SetState<HelpMainState>();
            });
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }

}
