/*
 * Shows caller-supplied text in the free alert label; each call replaces the whole label text with
 * the given string.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // 任意でアラート出すやつ
    // Training_Item/ItemListController/LevelUp_Alert/General/Text_AnyAlert
    public class AnyAlertCtrl : MonoBehaviour
    {
        [SerializeField] UILabel _AnyAlertLabel;    // 任意アラート

        /// <summary>
        /// 任意アラートを表示する
        /// </summary>
        /// <param name="in_text">表示文字列</param>
        public void SetParam(string in_text)
        {
            _AnyAlertLabel.text = in_text;
        }
    }
}
