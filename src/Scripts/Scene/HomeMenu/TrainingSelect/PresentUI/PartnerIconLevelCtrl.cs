/*
 * Writes the given level as plain text into the level label of the partner icon; no range check or
 * formatting is applied.
 */
using UnityEngine;

namespace TrainingSelect_Present
{
    // 相棒用のアイコン表示
    // Present_Result/Icon Group/Icon/Status/Level
    public class PartnerIconLevelCtrl : MonoBehaviour
    {
        [SerializeField] UILabel _LevelLavel;

        /// <summary>
        /// レベルを表示する
        /// </summary>
        /// <param name="in_level">レベル</param>
        public void SetParam(int in_level)
        {
            _LevelLavel.text = in_level.ToString();
        }
    }
}
