/*
 * Holds one label and sets its text to whatever string SetParam receives.
 */
using UnityEngine;
using WebClient;

namespace TrainingSelect_LevelUpWindow.Strength
{
    /// <summary>
    /// センターに配置されるラベルのカスタムオブジェクト.
    /// </summary>
    public class CenterCtrl : MonoBehaviour
    {
        [SerializeField]
        private UILabel _CenterLabel;

        //=============================
        public void SetParam(string in_str)
        {
            // Each call overwrites the previous text.
            _CenterLabel.text = in_str;
        }
    }
}
