// Stand-in for PathologicalGames PoolManager (PoolManager.Pools, SpawnPoolsDict): the pools by name, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// プールの一覧
	/// </summary>
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	/// <summary>
	/// 名前でプールを引く辞書
	/// </summary>
	public class SpawnPoolsDict
	{
		private Dictionary<string, SpawnPool> pools_ = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string pool_name]
		{
			get { return pools_[pool_name]; }
		}

		/// <summary>
		/// 新しいゲームオブジェクトにプールを作る
		/// </summary>
		public SpawnPool Create(string pool_name)
		{
			return Create(pool_name, new GameObject(pool_name + "Pool"));
		}

		/// <summary>
		/// 指定のゲームオブジェクトにプールを作る
		/// </summary>
		public SpawnPool Create(string pool_name, GameObject owner)
		{
			SpawnPool pool = owner.AddComponent<SpawnPool>();
			pool.poolName = pool_name;
			// A name already in use is overwritten here, so the first pool drops out of the
			// dictionary; the real SpawnPoolsDict.Create refuses a taken name and returns null.
			pools_[pool_name] = pool;
			return pool;
		}

		public bool ContainsKey(string pool_name)
		{
			SpawnPool pool;
			return pools_.TryGetValue(pool_name, out pool) && pool != null;
		}

		/// <summary>
		/// プールとそのインスタンスを破棄する
		/// </summary>
		public bool Destroy(string pool_name)
		{
			SpawnPool pool;
			if (!pools_.TryGetValue(pool_name, out pool))
			{
				return false;
			}
			pools_.Remove(pool_name);
			if (pool != null)
			{
				Object.Destroy(pool.gameObject);
			}
			return true;
		}

		internal void Forget(SpawnPool pool)
		{
			SpawnPool registered;
			if (pools_.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
			{
				pools_.Remove(pool.poolName);
			}
		}
	}
}
