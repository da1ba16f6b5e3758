using UnityEngine;

namespace Battle.ScriptableObjectList
{
    /// <summary>
    /// GameObjectのデータをまとめたScriptableObjectのラッパークラス
    /// エディタ拡張用
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Battle/List/GameObject", fileName = "GameObjectList")]
    public class GameObjectList : Base<GameObject>
    {
    }
}
