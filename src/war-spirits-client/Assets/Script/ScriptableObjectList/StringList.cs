/*
 * ScriptableObject asset, created from the Create menu, storing a serialized string array that is
 * null until assigned.
 */
using UnityEngine;

namespace Battle.ScriptableObjectList
{
    /// <summary>
    /// StringのデータをまとめたScriptableObjectのラッパークラス
    /// エディタ拡張用
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Battle/List/String", fileName = "StringList")]
    public class StringList : ScriptableObject
    {
        public string[] list_ = null;
    }
}
