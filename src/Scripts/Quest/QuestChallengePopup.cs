/*
 * Drives a challenge popup. Show activates the root and tweens it from zero scale and zero alpha
 * to full over 0.2 s, and Hide deactivates it. The button methods bind or unbind the three click
 * callbacks, and the embedded QuestBattleInfo is exposed so callers can fill in the boss details.
 */
namespace Quest
{
    using System;
    using UnityEngine;

    public class QuestChallengePopup : MonoBehaviour
    {
        [SerializeField]
        private UIWidget root_;
        [SerializeField]
        private QuestBattleInfo battle_info_;
        [SerializeField]
        private UIButton not_challenge_button_;
        [SerializeField]
        private UIButton challenge_button_;
        [SerializeField]
        private UIButton legal_button_;

        private void AlphaValue(float val)
        {
            this.root_.alpha = val;
        }

        public void Hide()
        {
            this.root_.gameObject.SetActive(false);
        }

        /// <summary>
        /// Pass the same callbacks that were given to SetButtonEvent; EventDelegate.Remove finds
        /// entries by matching the delegate.
        /// </summary>
        public void RemoveButtonEvent(EventDelegate.Callback not_challenge_click_event, EventDelegate.Callback challenge_click_event, EventDelegate.Callback legal_click_event)
        {
            EventDelegate.Remove(this.not_challenge_button_.onClick, not_challenge_click_event);
            EventDelegate.Remove(this.challenge_button_.onClick, challenge_click_event);
            EventDelegate.Remove(this.legal_button_.onClick, legal_click_event);
        }

        /// <summary>
        /// EventDelegate.Set replaces whatever each onClick list held, so calling this again does
        /// not stack handlers.
        /// </summary>
        public void SetButtonEvent(EventDelegate.Callback not_challenge_click_event, EventDelegate.Callback challenge_click_event, EventDelegate.Callback legal_click_event)
        {
            EventDelegate.Set(this.not_challenge_button_.onClick, not_challenge_click_event);
            EventDelegate.Set(this.challenge_button_.onClick, challenge_click_event);
            EventDelegate.Set(this.legal_button_.onClick, legal_click_event);
        }

        public void Show()
        {
            this.root_.gameObject.SetActive(true);
            float time = 0.2f;
            // Scale and alpha are zeroed before the tweens, so a reopened popup replays the
            // animation from nothing instead of from its last state.
            this.root_.transform.localScale = Vector3.zero;
            this.root_.alpha = 0f;
            LeanTween.value(this.root_.gameObject, new System.Action<float>(this.AlphaValue), 0f, 1f, time);
            LeanTween.scale(this.root_.gameObject, Vector3.one, time);
        }

        public QuestBattleInfo battle_info
        {
            get
            {
                return this.battle_info_;
            }
        }
    }
}
