/*
 * Shows an agility value after an upgrade and its gain in two labels; the caller passes the gain
 * already worked out, not a base value.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    public class AfterAgilityCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Agility;
        [SerializeField]
        private UILabel _AgilityNum;

        //= = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
        public void SetParam(int point, int diffPoint)
        {
            _Agility.text = point.ToString();
            // A diffPoint of 3 renders as (+3); the plus sign is fixed text, so a negative value
            // would render as (+-3).
            _AgilityNum.text = "(+" + diffPoint + ")";
        }
    }
}
