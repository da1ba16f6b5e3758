/*
 * Pools reusable objects so they are recycled instead of created and destroyed. ObjectPool keeps
 * two linked lists, in use and idle, and moves one node between them on each spawn or despawn, so
 * nothing is allocated after an object is first created. Each pooled object carries a
 * PoolObjectData that records its owning pool and its node, which lets the object despawn itself.
 * PoolObject is a base class holding that data, and CreateObjectPool connects its overridable
 * hooks to the pool's callbacks.
 */
using System;
using System.Collections.Generic;

namespace Battle {
public class PoolObjectData<T>
	where T : class, PoolObjectInterface<T>
{
	/// <summary>
	/// Set once by the pool in NewInstance; Despawn compares this with the pool it is called on, so
	/// data from another pool is ignored.
	/// </summary>
	internal ObjectPool<T>							pool_;
	/// <summary>
	/// The same node is reused for the object's whole life and only moves between the pool's two
	/// lists.
	/// </summary>
	internal LinkedListNode<T>						node_;

	public PoolObjectData(){}

	public void Despawn()
	{
		pool_.Despawn(this);
	}
}

public class ObjectPool<T> : IDisposable where T : class, PoolObjectInterface<T>
{
	// メソッド
	private Func<T>									new_instance_;			// 新規
	private Action<T> 								on_spawn_;				// Spawned時
	private Action<T> 								on_despawn_;			// Despawned時
	private Action<T>								destroy_instance_;		// 破棄時

	// 使用状態管理
	private LinkedList<T>							spawn_;					// Spawnedリスト
	private LinkedList<T>							despawn_;				// Despawnedリスト

	//-------------------------------------
	// コンストラクタ
	public ObjectPool(
			Func<T> 			new_instance,
			Action<T> 			on_spawn,
			Action<T> 			on_despawn,
			Action<T> 			destroy_instance
	)
	{
		new_instance_ = new_instance;
		on_spawn_ = on_spawn;
		on_despawn_ = on_despawn;
		destroy_instance_ = destroy_instance;
		spawn_ = new LinkedList<T>();
		despawn_ = new LinkedList<T>();
	}

	public int spawned_count
	{
		get{ return spawn_.Count; }
	}

	//-------------------------------------
	// Pool内からSpawnする
	public T Spawn()
	{
		// An idle node is taken from the front and moved to the end of the in-use list, and
		// on_spawn_ runs on both the reuse path and the creation path.
		T ret = null;

		// Despawnに残っていればそれを使う
		LinkedListNode<T> node = despawn_.First;
		if(node != null){
			despawn_.Remove(node);
			spawn_.AddLast(node);
			ret = node.Value;
			if(on_spawn_ != null){
				on_spawn_(ret);
			}
		}
		// 残っていなければ生成して使う
		else{
			ret = NewInstance();
		}

		return ret;
	}

	//-------------------------------------
	// 使用中のインスタンスを全て返す
	public void DespawnAll()
	{
		LinkedListNode<T> node;
		// Despawn removes the first node each time, so the loop takes the first node again until
		// the in-use list is empty.
		while((node = spawn_.First) != null){
			Despawn(node);
		}
	}


	//-------------------------------------
	// Poolを開放
	public void Reset()
	{
		// Despawning everything first runs on_despawn_ on every in-use object, so each object is
		// despawned before it is destroyed.
		DespawnAll();
		LinkedListNode<T> node;
		while((node = despawn_.First) != null){
			T a = node.Value;
			despawn_.Remove(node);
			if(destroy_instance_ != null){
				destroy_instance_(a);
			}
		}
	}

	//-------------------------------------
	// Poolを開放。Dispose時 Reset()も実行される。
	public void Dispose()
	{
		Reset();
		new_instance_ = null;
		on_spawn_ = null;
		on_despawn_ = null;
		destroy_instance_ = null;
	}

	//-------------------------------------
	// 使用中のインスタンスの列挙
	public void EnumerateSpawned(Action<T> action)
	{
		LinkedListNode<T> node = spawn_.First;
		while(node != null){
			// The next node is read before the action runs, so the action may despawn the current
			// object without breaking the walk.
			LinkedListNode<T> current = node;
			node = node.Next;
			action(current.Value);
		}
	}

	//-------------------------------------
	// データからDespawnを行う。
	internal void Despawn(PoolObjectData<T> data)
	{
		// Requiring the node to be in the in-use list makes a second despawn of the same object do
		// nothing, so it is never added to the idle list twice.
		if(	data.pool_ == this &&
			data.node_.List == spawn_){
			Despawn(data.node_);
		}
	}

	//-------------------------------------
	// 内部参照しているノードからDespawnを行う。
	private void Despawn(LinkedListNode<T> node)
	{
		spawn_.Remove(node);
		despawn_.AddLast(node);
		if(on_despawn_ != null){
			on_despawn_(node.Value);
		}
	}

	//-------------------------------------
	// インスタンス生成。
	private T NewInstance()
	{
		T ret = new_instance_();
		// The new object must already have its PoolObjectData; the pool fills in the owner and a
		// fresh node.
		PoolObjectData<T> data = ret.pool_object_data;
		data.pool_ = this;
		data.node_ = new LinkedListNode<T>(ret);
		spawn_.AddLast(data.node_);
		if(on_spawn_ != null){
			on_spawn_(ret);
		}
		return ret;
	}
}

public class PoolObject<T> : PoolObjectInterface<T>
	where T : class, PoolObjectInterface<T>
{
	private PoolObjectData<T>			data_;

	public PoolObject()
	{
		data_ = new PoolObjectData<T>();
	}

	public PoolObjectData<T> pool_object_data
	{
		get{ return data_; }
	}

	public void Despawn()
	{
		pool_object_data.Despawn();
	}

	public virtual void OnSpawn(){}
	public virtual void OnDespawn(){}
	public virtual void DestroyInstance(){}
	/// <summary>
	/// Maps spawn, despawn and destroy to the virtual OnSpawn, OnDespawn and DestroyInstance, so
	/// subclasses only override those.
	/// </summary>
	public static ObjectPool<TPoolObject> CreateObjectPool<TPoolObject>(Func<TPoolObject> new_instance)
		where TPoolObject : PoolObject<T>, PoolObjectInterface<TPoolObject>
	{
		return new ObjectPool<TPoolObject>(
				new_instance,
				delegate(TPoolObject a){ a.OnSpawn(); },
				delegate(TPoolObject on_spawn){ on_spawn.OnDespawn(); },
				delegate(TPoolObject a){ a.DestroyInstance();}
		);
	}
}

}
