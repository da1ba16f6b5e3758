/*
 * Wraps a single label so callers can set the chance-zone window text.
 */
namespace Quest
{
    using UnityEngine;

    public class QuestChanceZoneWindow : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Label;

        public void SetChanceTextLabel(string text)
        {
            this._Label.text = text;
        }
    }
}
