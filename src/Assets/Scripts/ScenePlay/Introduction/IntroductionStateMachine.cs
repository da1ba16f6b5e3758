/*
 * Plays the intro as a fixed sequence of fade states and then loads the title scene. Init locks
 * input, sets the fade colour to black and fades; the fade-out follows, the wait state holds for
 * wait_ seconds, the colour switches to transparent white, a fade-in runs, and the end state moves
 * to the title. Each step advances from the fade controller's completion callback or from the wait
 * timer, and nothing in this class turns input back on.
 */
using UnityEngine;
using Common;


namespace Introduction
{
    public class IntroductionStateMachine : StateMachineBase<IntroductionStateMachine>
    {
        [SerializeField]
        private float wait_ = 1.0f;

        protected override void Start()
        {
            this.SetState<IntroductionInitState>();
        }


        /// <summary>
        /// イントロ終了状態
        /// </summary>
        public class IntroductionEndState : StateBase<IntroductionStateMachine>
        {
            /// <summary>
            /// エントリーポイント相当
            /// 入場時
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("Introduction End");
                //タイトルシーンへ遷移
                GameSystem.instance.scene_manager.NextScene(SceneName.Title);
            }
        }


        /// <summary>
        /// イントロフェードインステート
        /// </summary>
        public class IntroductionFadeInState : StateBase<IntroductionStateMachine>
        {
            /// <summary>
            /// 入場時
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("Introduction FadeIn");

                GameSystem.instance.fade_controller.Fade(0.5f, 1.0f, _nextState);
            }

            /// <summary>
            /// 毎フレーム
            /// </summary>
            public override void OnUpdate()
            {

            }

            /// <summary>
            /// 次のステートに移行
            /// </summary>
            private void _nextState()
            {
                //終了ステートに移行
                state_machine_.SetState<IntroductionEndState>();
            }
        }


        /// <summary>
        /// イントロフェードアウトステート
        /// </summary>
        public class IntroductionFadeOutState : StateBase<IntroductionStateMachine>
        {
            /// <summary>
            /// 入場時
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("Introduction FadeOut");
                GameSystem.instance.fade_controller.Fade(0.5f, 0.0f, _nextState);
            }

            /// <summary>
            /// 毎フレーム
            /// </summary>
            public override void OnUpdate()
            {

            }

            /// <summary>
            /// 次のステートに移行
            /// </summary>
            private void _nextState()
            {
                state_machine_.SetState<IntroductionWaitState>();
            }
        }


        public class IntroductionInitState : StateBase<IntroductionStateMachine>
        {
            public override void OnEnter()
            {
                Debug.Log("Introduction Init");
                GameSystem.instance.input_service.isInputEnable = false;
                // The colour is set before the first Fade call so that this fade runs in black.
                GameSystem.instance.fade_controller.SetColor(Color.black);
                GameSystem.instance.fade_controller.Fade(0.0f, 1.0f, _nextState);
            }

            private void _nextState()
            {
                state_machine_.SetState<IntroductionFadeOutState>();
            }
        }


        /// <summary>
        /// イントロ待機ステート
        /// </summary>
        public class IntroductionWaitState : StateBase<IntroductionStateMachine>
        {

            /// <summary>
            /// Seconds gathered since entering the wait state; reset in OnEnter so every entry
            /// waits the full time.
            /// </summary>
            private float timer_;

            /// <summary>
            /// 入場時
            /// </summary>
            public override void OnEnter()
            {
                Debug.Log("Introduction Wait");
                timer_ = 0;
            }

            /// <summary>
            /// 毎フレーム
            /// </summary>
            public override void OnUpdate()
            {
                timer_ += Time.deltaTime;
                // Compared against the outer machine's wait_; with wait_ at 1.0 and a steady 60
                // frames per second this passes at around the 60th frame.
                if (timer_ >= state_machine_.wait_)
                {
                    // The colour changes before the fade-in state is entered, so its Fade uses
                    // white at zero alpha instead of the black set in init.
                    GameSystem.instance.fade_controller.SetColor(new Color(1, 1, 1, 0));

                    state_machine_.SetState<IntroductionFadeInState>();
                }
            }
        }
    }   
}
