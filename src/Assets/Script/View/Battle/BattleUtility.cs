/*
 * Thin static wrappers around Unity's Instantiate and Destroy for prefabs and objects.
 */
using System;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// UnityObject操作軽くラッピング
	/// </summary>
	public static class UnityObjectUtility
	{
		public static GameObject PrefabInstantiate(GameObject prefab)
		{
			// The result is null, not an exception, if the clone is not a GameObject.
			return UnityEngine.Object.Instantiate(prefab) as GameObject;
		}
		
		public static void Destroy(UnityEngine.Object obj)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}
}
