/*
 * Shows the party's armor ratio on a progress bar. Whenever the value falls while drops are
 * enabled, it spawns a pooled PartyArmorGaugeDrop that marks the lost portion. Initialize must run
 * first, because it creates the pool under this object and stores the updater that animates the
 * drops.
 */
using UnityEngine;
using Battle.Updater;

namespace Battle {
	namespace UI {
		public class PartyArmorGauge : MonoBehaviour {
			[SerializeField]
			UIProgressBar gauge_ = null;

			float value_ = 0.0f;
			public float value {
				set { SetValue(value); }
				get { return value_;  }
			}
			float last_value_ = 0.0f;
			CoroutineUpdater updater_ = null;
			ObjectPool<PartyArmorGaugeDrop> drop_pool_ = null;
			bool enabled_drop_ = false;

			public void Initialize(CoroutineUpdater updater) {
				updater_ = updater;
				{
					var pool_obj = new GameObject("DropPool");
					pool_obj.layer = gameObject.layer;
					pool_obj.transform.SetParent(transform, false);

					var gauge_sprite = gauge_.GetComponent<UISprite>();
					drop_pool_ = PoolObject<PartyArmorGaugeDrop>.CreateObjectPool(() => PartyArmorGaugeDrop.Create(pool_obj, gauge_sprite));
				}
				SetEnabledDrop(true);
			}

			public void SetEnabledDrop(bool value) {
				enabled_drop_ = value;
			}

			/// <summary>
			/// Setting the same value does nothing. Only a decrease spawns a drop, which is handed
			/// both the old and the new value.
			/// </summary>
			void SetValue(float value) {
				if (value_ != value) {
					float last_value = value_;
					value_ = value;
					gauge_.value = value_;

					if (last_value > value && enabled_drop_) {
						var drop = drop_pool_.Spawn();
						drop.Set(gauge_.transform.position, last_value, value, updater_);
					}
				}
			}
		}
	}
}
