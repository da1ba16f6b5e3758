/*
 * ScriptableObject asset, created from the editor menu, holding an array of prefabs.
 */
using UnityEngine;

namespace Gacha
{
	[CreateAssetMenu(menuName="ScriptableObject/Gacha/PrefabList", fileName="PrefabList")]
	public class PrefabList : ScriptableObject
	{
		public GameObject[] prefabs;
	}
}
