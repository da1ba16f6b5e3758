/*
 * Pooled damage popup. Set assigns the number and starts its digit animation plus a timer
 * coroutine that returns the object to its pool after wait_; OnDespawn stops both coroutines
 * before deactivating. Initialize must run before Set.
 */
using System.Collections;
using Battle.Updater;
using UnityEngine;
using Coroutine = Battle.Updater.Coroutine;

namespace Battle.UI
{
	public class Damage : MonoBehaviour, PoolObjectInterface<Damage>
	{
		[SerializeField] DamageNumber number_;
		[SerializeField] float wait_;
		PoolObjectData<Damage> data_ = new PoolObjectData<Damage>();
		Coroutine coroutine_;

		public PoolObjectData<Damage> pool_object_data { get { return data_; } }

		public void Despawn()
		{
			pool_object_data.Despawn();
		}

		public void OnSpawn()
		{
			gameObject.SetActive(true);
		}

		public void OnDespawn()
		{
			if (number_.is_animation_running)
			{
				number_.StopNumberCoroutine();
			}
			if (coroutine_ != null)
			{
				coroutine_.Stop();
				coroutine_ = null;
			}

			gameObject.SetActive(false);
		}

		public void DestroyInstance()
		{
			Object.Destroy(gameObject);
		}

		public void Initialize()
		{
			number_.Initialize();
		}

		public void Set(int damage, CoroutineUpdater updater)
		{
			number_.number = damage;
			number_.StartNumberCoroutine(updater);
			coroutine_ = updater.StartCoroutine(MainCoroutine());
		}

		IEnumerator MainCoroutine()
		{
			// Only one frame is yielded here before the fixed wait_; any digit coroutines still
			// running at despawn are stopped by OnDespawn.
			if (number_.is_animation_running)
			{
				yield return null;
			}
			yield return new CoroutineWait(wait_);
			Despawn();
		}
	}
}
