/*
 * Writes the agility value before an upgrade into a single label, with no gain text.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    public class BeforeAgilityCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Num;

        //= = = = = = = = = = = = = = =
        public void SetParam(int agility)
        {
            _Num.text = agility.ToString();
        }
    }
}
