/*
 * Writes the guard value before an upgrade into a single label, with no gain or extra formatting.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    public class BeforeGardCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _Num;

        //=====================================
        public void SetParam(int gard)
        {
            _Num.text = gard.ToString();
        }
    }
}
