/*
 * Writes a level and an experience value into their labels as plain numbers, with no difference or
 * formatting added.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    public class ItemExpUpCtrl : MonoBehaviour
    {

        [SerializeField]
        UILabel _Level;
        [SerializeField]
        UILabel _Exp;

        public void SetParam(int in_level, int in_exp)
        {
            _Level.text = in_level.ToString();
            _Exp.text = in_exp.ToString();
        }

    }
}
