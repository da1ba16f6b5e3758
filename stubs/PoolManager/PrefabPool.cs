// Stand-in for PathologicalGames PrefabPool: the spawned and despawned instances of one prefab.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// ひとつのプレハブのプール
	/// </summary>
	public class PrefabPool
	{
		public Transform prefab;

		internal List<Transform> spawned_ = new List<Transform>();
		internal List<Transform> despawned_ = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		internal void DestroyInstances()
		{
			foreach (Transform instance in spawned_)
			{
				if (instance != null)
				{
					Object.Destroy(instance.gameObject);
				}
			}
			foreach (Transform instance in despawned_)
			{
				if (instance != null)
				{
					Object.Destroy(instance.gameObject);
				}
			}
			spawned_.Clear();
			despawned_.Clear();
		}
	}
}
