/*
 * Wraps a named spawn pool for one prefab so instances can be spawned and returned through this
 * component. Awake calls Initialize, which reuses a pool already registered under pool_name_ or
 * else creates one parented to this object and registers the prefab. Spawn, Despawn and DespawnAll
 * then forward to that pool.
 */
using UnityEngine;
using PathologicalGames;

///----------------------------------------------------------
/// <summary>
/// プレハブをプール化するクラス
/// Item専用
/// </summary>
public class PoolHolder : MonoBehaviour
{
	[SerializeField]
	private string pool_name_;
	[SerializeField]
	private Transform prefab_;

	private SpawnPool spawn_pool_;
	public SpawnPool spawn_pool
	{
		get{
			return spawn_pool_;
		}
	}

	///-------------------------------------------
	///	プール化
	///	その時の親を指定する
	public void Initialize()
	{
		if( !PoolManager.Pools.ContainsKey( pool_name_ ) )
		{
			spawn_pool_ = PoolManager.Pools.Create( pool_name_, base.gameObject );
			spawn_pool_.CreatePrefabPool( new PrefabPool( prefab_ ) );
		}
		else
		{
			// When the name is already taken, this holder's prefab is not registered by this call.
			spawn_pool_ = PoolManager.Pools[ pool_name_ ];
		}
	}

	///-------------------------------------------
	///	プール取得アイテム
	public Transform Spawn()
	{
		Transform ret = spawn_pool_.Spawn( prefab_ );
		// Reset on every spawn so a reused instance does not keep a scale from earlier use.
		ret.localScale = Vector3.one;
		return ret;
	}

	///-------------------------------------------
	///	解放アイテム
	/// <param name="trans">解放アイテム</param>
	public void Despawn( Transform trans )
	{
		spawn_pool_.Despawn( trans );
	}

	///-------------------------------------------
	///	全てのアイテムを解放
	public void DespawnAll()
	{
		spawn_pool_.DespawnAll();
	}

	///-------------------------------------------
	///	プール化
	private void Awake()
	{
		Initialize();
	}
}
