/*
 * Shows past messages as a scrollable popup log. play stores an end callback and starts
 * openCoroutine, which shows the body, raises the fade panel's depth and runs the scale animation.
 * When that animation ends, logCoroutine sets up scrolling and then polls each frame until back()
 * sets is_back_. It then fades out the fade controller, runs the animation in reverse, calls the
 * end callback, sets is_end_ and hides the body. addMessage appends entries at any time, and end
 * clears them.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Adventure
{
    public class MessageLog : MonoBehaviour
    {
        private Action	callEnd_;
        /// <summary>
        /// Becomes true once the closing animation has finished or end() has cleared the list;
        /// callers poll is_end to learn the log is done.
        /// </summary>
        private bool	is_end_		= false;
        private bool	is_back_	= false;
        private bool	is_log_		= false;
        /// <summary>
        /// Guard set while a delayed timer of one animation length runs, so an animation callback
        /// that fires again within that window is ignored.
        /// </summary>
        private bool	is_log_show_ = false;

        /// <summary>
        /// Must be assigned through the setter before play, since both coroutines read it.
        /// </summary>
        private FadeController fade_controller_ = null;

        [SerializeField]
        MessageLogList		scroll_list_;
        [SerializeField]
        GameObject			body_;
        [SerializeField]
        LeanTweenScale		scale_anime_;
        [SerializeField]
        GameObject			bg_;

    // ---------	----------	----------	----------	----------	----------
        public bool		is_end { get { return is_end_; } }
        public bool		is_log { get { return is_log_; } set { is_log_ = value; } }

        public FadeController fade_controller { set { fade_controller_ = value; } }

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

            scroll_list_.SetScrollEnable(false);

            var panel = fade_controller_.GetComponent<UIPanel>();
            // A higher NGUI panel depth draws this panel above panels with lower depth.
            panel.depth = 100;

            scale_anime_.play(() => 
			{
				if(is_log_show_ == true)
					return;

				bg_.SetActive(true);
                is_log_ = true;
                StartCoroutine(logCoroutine());

				is_log_show_ = true;
				// After one animation length the guard clears and back is registered for the
				// Android back key, so the key only works once the log is fully open.
				LeanTween.delayedCall(	scale_anime_.GetAnimationTime(), () => 
										{
											is_log_show_ = false;
											GameSystem.instance.android_backkey.SetEvent(back);
										});
			});

            yield return null;
        }

        IEnumerator logCoroutine()
        {
            scroll_list_.InitializeScroll();

            // Waits frame by frame until back() raises is_back_, then clears the flag so the next
            // opening starts fresh.
            while (true)
            {
                if (is_back_)
                {
                    is_back_ = false;
                    break;
                }
                yield return null;
            }
            // The fade and the reverse animation start together, and neither waits for the other.
            fade_controller_.Fade(0.1f, 0f, () => 
            {
                fade_controller_.gameObject.SetActive(false);
            });
            scale_anime_.reversePlay(() =>
            {
				if(is_log_show_ == true)
					return;

                if(callEnd_ != null)
                    callEnd_();

                is_end_ = true;
                body_.SetActive(false);

				is_log_show_ = true;
				LeanTween.delayedCall(scale_anime_.GetAnimationTime(), () => 
											{
                                                is_log_show_ = false;
											});
            });
        }

        /// <summary>
        /// 開始
        /// </summary>
        public bool play(Action in_call_end)
        {
            // Always returns false; the result comes later through the callback and is_end.
            bool b = false;

            callEnd_ = in_call_end;
            StartCoroutine(openCoroutine());
            return b;
        }
        /// <summary>
        /// メッセージ追加
        /// </summary>
        /// <param name="in_message_param"></param>
        public void addMessage(MessageData.Param in_message_param)
        {
            var item = scroll_list_.CreateItem();
            var name = MessageUtility.ConvertDisplayName(in_message_param.name_);
            var message = MessageUtility.ConvertDisplayText(in_message_param.message_);
            item.setMessage(name, message);
            item.is_active = true;
            // Example: with three items, count is 3 and item 1 gets its line, so separators appear
            // between entries but never below the newest. With a single item nothing is shown.
            var count = scroll_list_.GetItemCount();
            if (count - 1 > 0 )
            {
                scroll_list_.GetItem(count - 2).line.SetActive(true);
            }
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public void back()
        {
            is_log_ = false;
            // Drops the back-key handler that was registered on opening.
            GameSystem.instance.android_backkey.Reset();
            GameSystem.instance.cri_manager.PlaySE("common_se","cancel");
            bg_.SetActive(false);
            // logCoroutine sees this on its next frame and starts closing.
            is_back_ = true;
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void end()
        {
            is_end_ = false;
            // Removes every entry, so the next session starts with an empty log.
            scroll_list_.DeleteList();
            is_end_ = true;

        }

        void Start()
        {
            // Kept hidden until play opens it.
            body_.SetActive(false);
        }

    }
}
