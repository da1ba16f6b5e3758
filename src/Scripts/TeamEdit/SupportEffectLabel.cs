/*
 * Shows skill texts on a fixed set of serialized labels. setSupportEffect first hides every label,
 * then shows label i with text i for each non-empty entry, so {"A", ""} shows only the first
 * label. in_skill_list must be no longer than skill_label_list_.
 */
using UnityEngine;

namespace TeamEdit
{
    public class SupportEffectLabel : MonoBehaviour {

        [SerializeField]
        private UILabel[] skill_label_list_ = new UILabel[2];

        public void setSupportEffect(string[] in_skill_list)
        {
            foreach (var skill_label in skill_label_list_)
            {
                if (skill_label != null)
                {
                    skill_label.gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < in_skill_list.Length; i++)
            {
                if (skill_label_list_[i] != null && !string.IsNullOrEmpty(in_skill_list[i]))
                {
                    skill_label_list_[i].text = in_skill_list[i];
                    skill_label_list_[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
