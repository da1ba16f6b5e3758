using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace TrainingSelect_LevelUpWindow.Strength
{
    /// <summary>
    /// 武装強化のカスタムオブジェクトに付属するカスタムオブジェクト。
    /// </summary>
    public class StrengthCtrl : MonoBehaviour
    {
    }
}
