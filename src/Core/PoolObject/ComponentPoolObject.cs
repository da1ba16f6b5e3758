/*
 * Base for pooled MonoBehaviours. CreateObjectPool builds an ObjectPool whose spawn, despawn and
 * destroy steps call this object's virtual methods. By default these activate, deactivate and
 * destroy the GameObject.
 */
using System;
using Battle;
using UnityEngine;

/// <summary>
/// ObjectPool で使い回す MonoBehaviour(PoolObject のコンポーネント版)
/// 出す時に表示し、戻す時に非表示にする
/// </summary>
public abstract class ComponentPoolObject<T> : MonoBehaviour, PoolObjectInterface<T>
	where T : ComponentPoolObject<T>
{
	private PoolObjectData<T> data_ = new PoolObjectData<T>();

	public PoolObjectData<T> pool_object_data
	{
		get { return data_; }
	}

	public void Despawn()
	{
		data_.Despawn();
	}

	/// <summary>
	/// Overrides that add setup should call this base method so the object is still shown.
	/// </summary>
	public virtual void OnSpawn()
	{
		gameObject.SetActive(true);
	}

	public virtual void OnDespawn()
	{
		gameObject.SetActive(false);
	}

	public virtual void DestroyInstance()
	{
		Destroy(gameObject);
	}

	public static ObjectPool<TPoolObject> CreateObjectPool<TPoolObject>(Func<TPoolObject> new_instance)
		where TPoolObject : ComponentPoolObject<TPoolObject>
	{
		return new ObjectPool<TPoolObject>(
				new_instance,
				delegate(TPoolObject a) { a.OnSpawn(); },
				delegate(TPoolObject a) { a.OnDespawn(); },
				delegate(TPoolObject a) { a.DestroyInstance(); }
		);
	}
}
