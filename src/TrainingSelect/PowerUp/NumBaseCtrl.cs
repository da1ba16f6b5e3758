/*
 * Shows a number with an arrow button, and a click sets isPush. The flag stays set until a reader
 * such as FieldCtrl clears it.
 */
using UnityEngine;

/*
NumBaseCtrl
数字を表示させて矢印ボタン（UIButton）を載せる
*/
namespace TrainingSelect_PowerUp
{
    public class NumBaseCtrl : MonoBehaviour
    {
        [SerializeField]
        UILabel _NumLabel;
        [SerializeField]
        UIButton _Arrow;

        bool is_push = false;

        public bool isPush
        {
            get{return is_push;}
            set{is_push = value;}
        }

        public void SetParam(int num)
        {
            _NumLabel.text = num.ToString();
            // Set replaces the button's existing handlers, so calling SetParam again does not
            // stack handlers.
            EventDelegate.Set(_Arrow.onClick,delegate (){
                is_push = true;
            });
        }
    }
}
