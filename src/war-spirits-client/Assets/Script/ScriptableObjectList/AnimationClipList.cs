using UnityEngine;

namespace Battle.ScriptableObjectList
{
    /// <summary>
    /// AnimationClipのデータをまとめたScriptableObjectのラッパークラス
    /// エディタ拡張用
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Battle/List/AnimationClip", fileName = "AnimationClipList")]
    public class AnimationClipList : Base<AnimationClip>
    {
    }
}
