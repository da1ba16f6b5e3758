/*
 * Exposes three choice buttons and a lead-in label. Callers set each choice's text and bind its
 * click callback separately.
 */
namespace Quest
{
    using UnityEngine;

    public class QuestChoice : MonoBehaviour
    {
        [SerializeField]
        private GameObject _ChoiceA;
        [SerializeField]
        private GameObject _ChoiceB;
        [SerializeField]
        private GameObject _ChoiceC;
        [SerializeField]
        private UILabel _ChoiceALabel;
        [SerializeField]
        private UILabel _ChoiceBLabel;
        [SerializeField]
        private UILabel _ChoiceCLabel;
        [SerializeField]
        private UILabel _BeginLabel;

        public void SetBeginLabel(string text)
        {
            this._BeginLabel.text = text;
        }

        /// <summary>
        /// EventDelegate.Set replaces the button's existing onClick handlers, so rebinding a choice
        /// does not stack callbacks. The UIButton is fetched from the choice object on each call.
        /// </summary>
        public void SetEventChoiceA(EventDelegate.Callback choice_ev)
        {
            UIButton component = this._ChoiceA.GetComponent<UIButton>();
            EventDelegate.Set(component.onClick, choice_ev);
        }

        public void SetEventChoicB(EventDelegate.Callback choice_ev)
        {
            UIButton component = this._ChoiceB.GetComponent<UIButton>();
            EventDelegate.Set(component.onClick, choice_ev);
        }

        public void SetEventChoicC(EventDelegate.Callback choice_ev)
        {
            UIButton component = this._ChoiceC.GetComponent<UIButton>();
            EventDelegate.Set(component.onClick, choice_ev);
        }

        /// <summary>
        /// The text setters only change labels; they do not change whether the choice objects are
        /// shown.
        /// </summary>
        public void SetTextChoiceA(string text)
        {
            this._ChoiceALabel.text = text;
        }

        public void SetTextChoiceB(string text)
        {
            this._ChoiceBLabel.text = text;
        }

        public void SetTextChoiceC(string text)
        {
            this._ChoiceCLabel.text = text;
        }
    }
}
