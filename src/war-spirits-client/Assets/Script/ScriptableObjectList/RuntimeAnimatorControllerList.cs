using UnityEngine;

namespace Battle.ScriptableObjectList
{
    /// <summary>
    /// RuntimeAnimatorControllerのデータをまとめたScriptableObjectのラッパークラス
    /// エディタ拡張用
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Battle/List/RuntimeAnimatorController", fileName = "RuntimeAnimatorControllerList")]
    public class RuntimeAnimatorControllerList : Base<RuntimeAnimatorController>
    {
    }
}
