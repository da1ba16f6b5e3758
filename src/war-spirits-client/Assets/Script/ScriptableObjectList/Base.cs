/*
 * Generic ScriptableObject holding one serialized array of Unity objects of type T.
 */
using UnityEngine;

namespace Battle.ScriptableObjectList
{
    /// <summary>
    /// ScriptableObjectList系のベースクラス
    /// </summary>
    public class Base<T> : ScriptableObject where T : Object
    {
        public T[] list_ = null;
    }
}
