/*
 * Places two sprite transforms at local positions given by the caller, relative to their parents;
 * each call overwrites both positions together.
 */
using UnityEngine;

namespace TrainingSelect_LevelUpWindow
{
    public class LineCtrl : MonoBehaviour
    {
        [SerializeField]
        private Transform UpperSprite;
        [SerializeField]
        private Transform BottomSprite;

        //======================
        //public function.
        //======================
        public void SetParam(Vector3 in_upperSprite, Vector3 in_bottomSprite)
        {
            UpperSprite.localPosition = in_upperSprite;
            BottomSprite.localPosition = in_bottomSprite;
        }
    }
}
