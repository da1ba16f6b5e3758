/*
 * Fills a before-and-after stat panel for one support target. setParam writes the three before
 * values and three after values as plain numbers, then shows each bonus label only when its bonus
 * is positive. Every label field is dereferenced, so each must be assigned in the inspector before
 * setParam is called.
 */
using UnityEngine;

namespace TeamEdit
{
    public class SupportEffectParameter : MonoBehaviour {
        
        [SerializeField]
        private UILabel before_atk_ = null;

        [SerializeField]
        private UILabel before_def_ = null;

        [SerializeField]
        private UILabel before_agi_ = null;

        [SerializeField]
        private UILabel after_atk_ = null;

        [SerializeField]
        private UILabel after_def_ = null;

        [SerializeField]
        private UILabel after_agi_ = null;

        /// <summary>
        /// setParam turns these bonus labels on and off; it never changes the active state of the
        /// six value labels.
        /// </summary>
        [SerializeField]
        private UILabel after_plus_atk_ = null;

        [SerializeField]
        private UILabel after_plus_def_ = null;

        [SerializeField]
        private UILabel after_plus_agi_ = null;

        public void setParam(SupportEffectData.SupportTargetCharacterParameter in_param)
        {
            before_atk_.text = in_param.before_atk_.ToString();
            before_def_.text = in_param.before_def_.ToString();
            before_agi_.text = in_param.before_agi_.ToString();

            after_atk_.text = in_param.after_atk_.ToString();
            after_def_.text = in_param.after_def_.ToString();
            after_agi_.text = in_param.after_agi_.ToString();

            // A bonus of 15 shows as "(15▲)". A bonus of zero or less hides the label and leaves
            // its earlier text in place.
            if (in_param.after_plus_atk_ > 0)
            {
                after_plus_atk_.text = string.Format("({0}▲)", in_param.after_plus_atk_);
                after_plus_atk_.gameObject.SetActive(true);
            }
            else
            {
                after_plus_atk_.gameObject.SetActive(false);
            }

            if (in_param.after_plus_def_ > 0)
            {
                after_plus_def_.text = string.Format("({0}▲)", in_param.after_plus_def_);
                after_plus_def_.gameObject.SetActive(true);
            }
            else
            {
                after_plus_def_.gameObject.SetActive(false);
            }

            if (in_param.after_plus_agi_ > 0)
            {
                after_plus_agi_.text = string.Format("({0}▲)", in_param.after_plus_agi_);
                after_plus_agi_.gameObject.SetActive(true);
            }
            else
            {
                after_plus_agi_.gameObject.SetActive(false);
            }
        }
    }
}
