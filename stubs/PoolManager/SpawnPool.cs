// Stand-in for PathologicalGames SpawnPool: instances of prefabs made with Object.Instantiate, deactivated on despawn and reused.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// プレハブごとのプールをまとめるコンポーネント
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = string.Empty;

		private List<PrefabPool> prefab_pools_ = new List<PrefabPool>();
		private List<Transform> spawned_ = new List<Transform>();

		/// <summary>
		/// インスタンスを置く親
		/// </summary>
		public Transform group
		{
			get { return transform; }
		}

		/// <summary>
		/// 出ているインスタンスの数
		/// </summary>
		public int Count
		{
			get { return spawned_.Count; }
		}

		public Transform this[int index]
		{
			get { return spawned_[index]; }
		}

		public void CreatePrefabPool(PrefabPool prefab_pool)
		{
			if (FindPrefabPool(prefab_pool.prefab) == null)
			{
				prefab_pools_.Add(prefab_pool);
			}
		}

		public Transform Spawn(Transform prefab)
		{
			PrefabPool prefab_pool = FindPrefabPool(prefab);
			if (prefab_pool == null)
			{
				prefab_pool = new PrefabPool(prefab);
				prefab_pools_.Add(prefab_pool);
			}
			return Spawn(prefab_pool);
		}

		public Transform Spawn(GameObject prefab)
		{
			return Spawn(prefab.transform);
		}

		public Transform Spawn(string prefab_name)
		{
			foreach (PrefabPool prefab_pool in prefab_pools_)
			{
				if (prefab_pool.prefab.name == prefab_name)
				{
					return Spawn(prefab_pool);
				}
			}
			Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefab_name);
			return null;
		}

		public void Despawn(Transform instance)
		{
			Despawn(instance, group);
		}

		public void Despawn(Transform instance, Transform parent)
		{
			// An instance this pool did not spawn is ignored without any message, unlike
			// PoolManager, which logs an error for it.
			if (!spawned_.Remove(instance))
			{
				return;
			}
			foreach (PrefabPool prefab_pool in prefab_pools_)
			{
				if (prefab_pool.spawned_.Remove(instance))
				{
					prefab_pool.despawned_.Add(instance);
					break;
				}
			}
			// No OnDespawned message is broadcast to the instance here, unlike PoolManager.
			instance.gameObject.SetActive(false);
			instance.SetParent(parent, false);
		}

		public void DespawnAll()
		{
			foreach (Transform instance in spawned_.ToArray())
			{
				if (instance == null)
				{
					spawned_.Remove(instance);
				}
				else
				{
					Despawn(instance);
				}
			}
		}

		private PrefabPool FindPrefabPool(Transform prefab)
		{
			foreach (PrefabPool prefab_pool in prefab_pools_)
			{
				if (prefab_pool.prefab == prefab)
				{
					return prefab_pool;
				}
			}
			return null;
		}

		private Transform Spawn(PrefabPool prefab_pool)
		{
			Transform instance = null;
			while (instance == null && prefab_pool.despawned_.Count > 0)
			{
				instance = prefab_pool.despawned_[0];
				prefab_pool.despawned_.RemoveAt(0);
			}
			if (instance == null)
			{
				GameObject clone = (GameObject)Object.Instantiate(prefab_pool.prefab.gameObject);
				instance = clone.transform;
			}
			instance.SetParent(group, false);
			// No OnSpawned message is broadcast to the instance here, unlike PoolManager.
			instance.gameObject.SetActive(true);
			prefab_pool.spawned_.Add(instance);
			spawned_.Add(instance);
			return instance;
		}

		private void OnDestroy()
		{
			PoolManager.Pools.Forget(this);
			foreach (PrefabPool prefab_pool in prefab_pools_)
			{
				prefab_pool.DestroyInstances();
			}
			spawned_.Clear();
		}
	}
}
