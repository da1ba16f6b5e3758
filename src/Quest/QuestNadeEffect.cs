/*
 * Manages three particle effects: a background glitter and a touch-following effect built by
 * Initialize, and a background chance effect built by ChanceZoneEffectInitialize. Each is
 * instantiated from a prefab, parented under a root and hidden, and its particle systems are
 * cached in a list. The Play and Stop methods work on those lists and also toggle the camera that
 * renders each effect. The glitter and the chance effect share _BackCamera, so is_chance_effe_
 * decides whether that camera stays on when the glitter ends. Update hides the glitter once its
 * particles stop, and the Release methods stop, clear and destroy what the matching initializer
 * built.
 */
using UnityEngine;


namespace Quest
{
	public class QuestNadeEffect : MonoBehaviour
	{
		[SerializeField]
		private GameObject 		_NadeGlitterPrefab;
		[SerializeField]
		private GameObject 		_NadeTouchPrefab;
		[SerializeField]
		private GameObject      _ChanceEffect;
		[SerializeField]
		private Transform 		_BackgroundRoot;
		[SerializeField]
		private Transform 		_TouchRoot;
		[SerializeField]
		private Camera 			_BackCamera;
		[SerializeField]
		private Camera 			_TouchCamera;
		
		private GameObject 							nade_gitter_obj_;
		private GameObject 							nade_touch_obj_;
		private GameObject                          chance_effect_obj_;
		/// <summary>
		/// Filled by the initializers and emptied by the Release methods; the Count checks make the
		/// Play and Stop methods do nothing before initialization or after release.
		/// </summary>
		private System.Collections.Generic.List<ParticleSystem> 	nade_gitter_particle_list_	= new System.Collections.Generic.List<ParticleSystem>();
		private System.Collections.Generic.List<ParticleSystem> 	nade_touch_particle_list_	= new System.Collections.Generic.List<ParticleSystem>();
		private System.Collections.Generic.List<ParticleSystem>     chance_particle_list_       = new System.Collections.Generic.List<ParticleSystem>();

		/// <summary>
		/// True between ChanceZoneEffectInitialize and ReleaseChanceZoneEffect; it blocks a second
		/// instance and keeps _BackCamera on while the glitter stops.
		/// </summary>
		private bool    is_chance_effe_ = false;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			/// ==================================================
			/// なでなでエフェクトの初期化
			/// ==================================================
			// ラジアル状のエフェクト
			nade_gitter_obj_ = Instantiate(_NadeGlitterPrefab) as GameObject;
			nade_gitter_obj_.transform.SetParent(_BackgroundRoot);
			nade_gitter_obj_.transform.localScale = Utility.GetUIScreenScale(Vector3.zero);
			nade_gitter_obj_.transform.localPosition = Vector3.zero;
			nade_gitter_obj_.gameObject.SetActive(false);

			// エフェクトレベルの動的バインドによる塵対応。PlayしたときにNull参照になる
			nade_gitter_particle_list_.AddRange(nade_gitter_obj_.GetComponentsInChildren<ParticleSystem>(true));
			/// ==================================================
			
			/// ==================================================
			/// なでなでエフェクトのタッチ
			/// ==================================================
			nade_touch_obj_ = Instantiate(_NadeTouchPrefab) as GameObject;
			nade_touch_obj_.transform.SetParent(_TouchRoot);
			nade_touch_obj_.transform.localScale = Utility.GetUIScreenScale(Vector3.zero);
			nade_touch_obj_.transform.localPosition = Vector3.zero;
			nade_touch_obj_.gameObject.SetActive(false);

			// エフェクトレベルの動的バインドによる塵対応。PlayしたときにNull参照になる
			nade_touch_particle_list_.AddRange(nade_touch_obj_.GetComponentsInChildren<ParticleSystem>(true));
			/// ==================================================
		}

		/// <summary>
		/// なでなでエフェクトの削除
		/// </summary>
		public void ReleaseNadeEffect()
		{
			// ヒットパーティクル終了
			StopNadeBackGlitter();
			nade_gitter_particle_list_.Clear();
			// The list is cleared before Destroy, so later Play and Stop calls see an empty list
			// instead of destroyed particle systems.
			Destroy(nade_gitter_obj_);

			// タップエフェクト終了
			StopNadeTouchEffect();
			nade_touch_particle_list_.Clear();
			Destroy(nade_touch_obj_);
		}

		/// <summary>
		/// チャンスゾーンエフェクトの初期化
		/// </summary>
		public void ChanceZoneEffectInitialize()
		{
			/// ==================================================
			/// ゾーンエフェクトの初期化
			/// ==================================================
			if(is_chance_effe_) return;

			// チャンスゾーンの背景エフェクト
			chance_effect_obj_ = Instantiate(_ChanceEffect) as GameObject;
			chance_effect_obj_.transform.SetParent(_BackgroundRoot);
			chance_effect_obj_.transform.localScale = Vector3.one;
			chance_effect_obj_.transform.localPosition = new Vector3(0f, 0f, -12f);
			chance_effect_obj_.name = "ChanceEffect";
			chance_effect_obj_.gameObject.SetActive(false);

			// エフェクトレベルの動的バインドによる塵対応。PlayしたときにNull参照になる
			chance_particle_list_.AddRange(chance_effect_obj_.GetComponentsInChildren<ParticleSystem>(true));
			/// ==================================================

			is_chance_effe_ = true;
		}

		/// <summary>
		/// チャンスゾーンエフェクトの削除
		/// </summary>
		public void ReleaseChanceZoneEffect()
		{
			// ヒットパーティクル終了
			StopChanceEffect();
			chance_particle_list_.Clear();
			Destroy(chance_effect_obj_);
			// Reset so that ChanceZoneEffectInitialize can build a new instance later.
			is_chance_effe_ = false;
		}

		#region チャンスゾーンのエフェクト
		/// <summary>
		/// ラジアルなキラキラ表示
		/// </summary>
		public void PlayNadeBackGlitter()
		{
			if(nade_gitter_particle_list_.Count > 0)
			{
				// Restarts the whole set only when at least one particle system is idle, so
				// repeated calls while all of them play do nothing.
				ParticleSystem find = nade_gitter_particle_list_.Find(p => p.isPlaying == false);
				if(null != find)
				{
					_BackCamera.gameObject.SetActive(true);
					nade_gitter_obj_.SetActive(true);
					nade_gitter_particle_list_.ForEach(p => p.Play());
				}
			}
		}

		/// <summary>
		/// ラジアルなキラキラ非表示
		/// </summary>
		public void StopNadeBackGlitter()
		{
			if(nade_gitter_particle_list_.Count > 0)
			{
				// The camera and object toggles run once per particle system inside the loop; the
				// end state is the same as running them once.
				nade_gitter_particle_list_.ForEach(p => 
				{
					p.Stop();
					if(is_chance_effe_)
					{
						_BackCamera.gameObject.SetActive(true);
					}
					else
					{
						_BackCamera.gameObject.SetActive(false);
					}
					nade_gitter_obj_.SetActive(false);
				});
			}
		}

		/// <summary>
		/// チャンスゾーン背景エフェクトを再生
		/// </summary>
		public void PlayChanceEffect()
		{
			// Turns on _BackCamera and the chance object as each system plays; an empty list
			// leaves both untouched.
			if(chance_particle_list_.Count > 0)
			{
				chance_particle_list_.ForEach(p => 
				{
					p.Play();
					_BackCamera.gameObject.SetActive(true);
					chance_effect_obj_.SetActive(true);
				});
			}
		}

		/// <summary>
		/// 再生中ではないときに、エフェクトを再生
		/// </summary>
		public void PlayNadeTouchEffect()
		{
			if(nade_touch_particle_list_.Count > 0)
			{
				// Uses the same idle check as the glitter, so touching while the effect runs does
				// not restart it.
				ParticleSystem find = nade_touch_particle_list_.Find(p => p.isPlaying == false);
				if(null != find)
				{
					_TouchCamera.gameObject.SetActive(true);
					nade_touch_obj_.SetActive(true);
					nade_touch_particle_list_.ForEach(p => p.Play());
				}
			}
		}

		/// <summary>
		/// 再生中のエフェクトを終了
		/// </summary>
		public void StopNadeTouchEffect()
		{
			if(nade_touch_particle_list_.Count > 0)
			{
				nade_touch_particle_list_.ForEach(p => 
				{
					p.Stop();
					_TouchCamera.gameObject.SetActive(false);
					nade_touch_obj_.SetActive(false);
				});
			}
		}

		/// <summary>
		/// チャンスゾーン背景エフェクトを終了
		/// </summary>
		public void StopChanceEffect()
		{
			if(chance_particle_list_.Count > 0)
			{
				chance_particle_list_.ForEach(p => 
				{
					p.Stop();
					// Turns _BackCamera off whether or not the glitter is still shown;
					// StopNadeBackGlitter instead consults is_chance_effe_.
					_BackCamera.gameObject.SetActive(false);
					chance_effect_obj_.SetActive(false);
				});
			}
		}

		/// <summary>
		/// なでなでエフェクトのタッチ位置の更新
		/// </summary>
		public void UpdateNadeTouchEffect(Vector3 pos)
		{
			// タッチ座標を更新
			nade_touch_obj_.transform.localPosition = _TouchCamera.ScreenToWorldPoint(pos);
		}

		/// <summary>
		/// なでなで背景エフェクトの終了監視
		/// </summary>
		void Update()
		{
			// なでなでエフェクトの終了を見張る
			if(nade_gitter_particle_list_ != null && nade_gitter_particle_list_.Count > 0)
			{
				// Runs every frame. Any glitter system that has stopped hides the glitter object
				// and sets _BackCamera from is_chance_effe_, so the glitter vanishes on its own
				// once it finishes.
				nade_gitter_particle_list_.ForEach( p => 
                { 
					if (p.isPlaying) return;

					if (is_chance_effe_)
					{
						_BackCamera.gameObject.SetActive(true);
					}
					else
					{
						_BackCamera.gameObject.SetActive(false);
					}
					nade_gitter_obj_.SetActive(false);
				});
			}
		}
		#endregion
	}
}
