/*
 * Shows a sequence of full-screen tutorial images one at a time. Each step loads image count_
 * through BgLoader, fades, then enables input and shows the OK trigger; pushing OK disables input,
 * hides the trigger and advances count_. After the last image the completion callback runs and the
 * object destroys itself, and OnDestroy destroys the BgLoader with it. Otherwise a fade leads back
 * into loading the next image.
 */
using System;
using UnityEngine;

namespace TeamEdit
{
    public class TeamEditTutorialImageSystem : MonoBehaviour
    {
        [SerializeField]
        private UIEventTrigger trigger_;

        [SerializeField]
        private BgLoader bg_loader_;

        private string[] image_name_list_;

        private Action on_complete_;

        int count_;

        /// <summary>
        /// in_image_name must hold at least one name, since image 0 is loaded at once.
        /// </summary>
        public void startTutorial(string[] in_image_name, Action in_on_complete)
        {
            count_ = 0;
            image_name_list_ = in_image_name;
            on_complete_ = in_on_complete;
            // EventDelegate finds its target by method name, so _pushOk must keep this exact name.
            trigger_.onClick.Add(new EventDelegate(this, "_pushOk"));

            trigger_.gameObject.SetActive(false);

            _startTutorial();
        }

        private void _startTutorial()
        {
            bg_loader_.loadBg(image_name_list_[count_], delegate { _fadeOut(_allowPushOkButton); });
        }

        private void _nextTutorial()
        {
            _fadeIn();
        }

        void _allowPushOkButton()
        {
            GameSystem.instance.input_service.isInputEnable = true;
            trigger_.gameObject.SetActive(true);
        }

        void _pushOk()
        {
            GameSystem.instance.input_service.isInputEnable = false;
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            trigger_.gameObject.SetActive(false);

            count_++;
            // With three images, the third push makes count_ 3, which ends the tutorial.
            if (count_ >= image_name_list_.Length)
            {
                on_complete_();
                Destroy(gameObject);
            }
            else
            {
                _nextTutorial();
            }
        }

        void _fadeOut(Action in_on_complete)
        {
            float BLACK_ALPHA = 0f;

            GameSystem.instance.fade_controller.FadeOut(0.25f, BLACK_ALPHA, in_on_complete);
        }

        void _fadeIn()
        {
            const float WHITE_ALPHA = 1f;
            GameSystem.instance.fade_controller.FadeIn(0.25f, WHITE_ALPHA, _startTutorial);
        }

        void OnDestroy()
        {
            Destroy(bg_loader_);
        }
    }
}
