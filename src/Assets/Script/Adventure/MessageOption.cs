/*
 * Runs the message options popup. play stores an end callback and starts openCoroutine, which
 * shows the body, raises the fade panel's depth and runs the scale animation. When that ends, it
 * hooks the back key to CloseEsc and starts mainCoroutine, which enables the buttons and polls
 * each frame until back() sets is_back_. Closing fades the fade controller, reverses the animation
 * and then runs CloseOption. Awake seeds missing option values in PlayerPrefs, and ReflectConfig
 * turns option 1 into the message wait time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Adventure
{
    public class MessageOption : MonoBehaviour
    {
        Action	callEnd_;
        bool	is_end_ = false;
        bool	is_back_ = false;

		FadeController fade_controller_ = null;

        /// <summary>
        /// Must be set before ReflectConfig runs, since that method writes into it.
        /// </summary>
        MessageObj message_obj_		= null;

		[SerializeField]
		GameObject				body_;
		[SerializeField]
		LeanTweenScale			scale_anime_;

		[SerializeField] 
		MessageOptionButtonGroup	button_group_;

        // ---------	----------	----------	----------	----------	----------
        public bool   is_end { get { return is_end_; } }

		public FadeController fade_controller { set { fade_controller_ = value; } }

		public MessageObj message_obj { set { message_obj_ = value; } }

        /*
            起動・終了
        */
        /// <summary>
        /// 起動コルーチン
        /// </summary>
        /// <returns></returns>
        IEnumerator openCoroutine()
        {
            is_end_ = false;

			body_.SetActive(true);

			var panel = fade_controller_.GetComponent<UIPanel>();
			panel.depth = 100;

            scale_anime_.play(() =>
            {
				GameSystem.instance.android_backkey.Reset();
				// Reset comes first so this handler replaces whatever was registered before.
				GameSystem.instance.android_backkey.SetEvent(CloseEsc);


                StartCoroutine(mainCoroutine());
            });

            yield return null;
        }

        void CloseEsc()
        {
            back();
        }

        IEnumerator mainCoroutine()
        {
            button_group_.SetButtonEnable(true);

            // Polls each frame until back() sets is_back_, then clears it for the next opening.
            while (true)
            {
                if (is_back_)
                {
                    is_back_ = false;
                    break;
                }
                yield return null;
            }

			fade_controller_.Fade(0.1f, 0f, () => 
			{
				fade_controller_.gameObject.SetActive(false);
			});


            // ここからは、ブラックが降りきった際には、オプションウインドウは表示制御が解除される状態にある

            scale_anime_.reversePlay(() =>
            {
				GameSystem.instance.android_backkey.Reset();
                // Runs the end callback only after the reverse animation has finished.
                CloseOption();
			});
        }

        void CloseOption()
        {
            if (callEnd_ != null) callEnd_();

            is_end_ = true;

            body_.SetActive(false);
        }

        /// <summary>
        /// 開始
        /// </summary>
        public bool play(Action in_call_end)
        {
            // Always returns false; completion is reported through the callback and is_end.
            bool b = false;
            
			callEnd_	= in_call_end;
			StartCoroutine(openCoroutine());
			return b;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public void back()
        {
			GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
            // Turns the buttons off at once so they take no input while the popup closes.
            button_group_.SetButtonEnable(false);
            is_back_ = true;
        }
        /// <summary>
        /// 終了
        /// </summary>
        public void end()
        {
            is_end_ = false;
			is_end_ = true;
        }

        public void ReflectConfig()
        {
			// Maps option 1 to a wait time: value 0 gives 0.1, 1 gives 0.02 and 2 gives 0. Any
			// value outside 0 to 2 throws an index exception.
			float[] times = new float[]{0.1f, 0.02f, 0f};
			message_obj_.message_wait_time = times[MessageOptionUtility.GetParameter(1)];
		}

		void	Awake()
		{
			// PlayerPrefsが設定されていなくてもボタンエラーにならないように必要な値を初期化しておく処理
			bool	is_save_player_prefs = false;
			// Options 0 to 2 are checked, and each missing one is initialized.
			for(int i = 0; i < 3; ++i)
			{
				if(MessageOptionUtility.HasParameter(i) == false)
				{
					MessageOptionUtility.InitializeParameter(i, false);
					is_save_player_prefs = true;
				}
			}
			// Writes to disk only when at least one value was added.
			if(is_save_player_prefs)	PlayerPrefs.Save();
		}
        void Start()
        {
            // Stays hidden until play opens it.
            body_.SetActive(false);
        }

    }
}
