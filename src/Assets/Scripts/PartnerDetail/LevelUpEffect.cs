/*
 * Plays a two-phase particle effect behind the UI, first a power-up effect and then a level-up
 * effect, and reports completion through isEnd. Initialize instantiates both prefabs hidden under
 * the background root and collects their particle systems. Play activates the effect that belongs
 * to the current phase, and Update moves the state field from 0 to 1 to 2 once that phase's
 * particles stop. Play and Stop branch on the same state field, so calling them acts on a
 * different effect as the phase advances.
 */
namespace PartnerDetailEffect
{
	using UnityEngine;
	using System.Collections.Generic;
	using System.Linq;


	public class LevelUpEffect : MonoBehaviour
	{
		[SerializeField]
		private GameObject _LevelUpPrefab;
		[SerializeField]
		private GameObject _PowerUpPrefab;
		[SerializeField]
		private Transform _BackgroundRoot;
		[SerializeField]
		private Camera _BackCamera;

		private GameObject levelup_obj_ = null;
		private GameObject powerup_obj_ = null;
		private List<ParticleSystem> levelup_particle_list_ = new List<ParticleSystem>();
		private List<ParticleSystem> powerup_particle_list_ = new List<ParticleSystem>();

		private bool is_end = false;
		/// <summary>
		/// State 0 is the power-up phase, 1 means the level-up effect is about to start, and 2 is
		/// the level-up phase. is_end turns true only at the end of phase 2.
		/// </summary>
		private int state = 0;


		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Initialize()
		{
			//パーティクルの生成
			levelup_obj_ = GameObject.Instantiate( _LevelUpPrefab ) as GameObject;
			levelup_obj_.transform.SetParent( _BackgroundRoot );
			levelup_obj_.transform.localScale = Utility.GetUIScreenScale( Vector3.zero );
			levelup_obj_.transform.localPosition = new Vector3( 0, 0, -15 );
			levelup_obj_.gameObject.SetActive( false );
			
			// Passing true includes inactive children, which is needed because the object was
			// deactivated just above.
			levelup_particle_list_.AddRange( levelup_obj_.GetComponentsInChildren<ParticleSystem>(true) );
			
			powerup_obj_ = GameObject.Instantiate( _PowerUpPrefab ) as GameObject;
			powerup_obj_.transform.SetParent( _BackgroundRoot );
			powerup_obj_.transform.localScale = Utility.GetUIScreenScale( Vector3.zero );
			powerup_obj_.transform.localPosition = new Vector3( 0, 0, -15 );
			powerup_obj_.gameObject.SetActive( false );
			
			powerup_particle_list_.AddRange( powerup_obj_.GetComponentsInChildren<ParticleSystem>(true) );
			
			is_end = false;
			state = 0;
		}
		
		/// <summary>
		/// エフェクトの再生
		/// </summary>
		public void Play()
		{
			if( state == 0 )
			{
				if( powerup_particle_list_.Count > 0 ){
					// Find returns null when every particle is already playing, so the effect is
					// activated only if at least one particle is idle.
					if( null != powerup_particle_list_.Find( (p)=>{ return !p.isPlaying; } ) ){
						_BackCamera.gameObject.SetActive( true );
						powerup_obj_.SetActive( true );
					}
				}
			}
			else if(state == 1){
				if( state == 1 ){
					if( levelup_particle_list_.Count > 0 ){
						if( null != levelup_particle_list_.Find( (p)=>{ return !p.isPlaying; } ) ){
							_BackCamera.gameObject.SetActive( true );
							levelup_obj_.SetActive( true );
						}
					}
				}
			}
		}
		private void Stop()
		{
			if( state == 0 ){
				if( powerup_particle_list_.Count > 0 ){
					powerup_particle_list_.ForEach( (p)=>{
						p.Stop();
						_BackCamera.gameObject.SetActive( false );
						powerup_obj_.SetActive( false );
					} );
				}
			}
			else if( state == 1 ){
				if( levelup_particle_list_.Count > 0 ){
					levelup_particle_list_.ForEach( (p)=>{
						p.Stop();
						_BackCamera.gameObject.SetActive( false );
						levelup_obj_.SetActive( false );
					} );
				}
			}
		}
		
		public bool isEnd()
		{
			return is_end;
		}

		private void Update()
		{
			if( state == 0 ){
				if( powerup_particle_list_.Count > 0 && is_end == false ){
					// ToList iterates over a copy because the callback clears the list during the
					// loop. The first particle found not playing finishes the phase.
					powerup_particle_list_.ToList().ForEach( (p)=>{
						if( p.isPlaying ){
							return;
						}
						
						_BackCamera.gameObject.SetActive( false );
						
						Stop();
						
						GameObject.Destroy( powerup_obj_ );
						powerup_particle_list_.Clear();
						state = 1;
					} );
				}
			}
			else if( state == 1 ){
				// Play runs while state is still 1, so it activates the level-up effect. The
				// effect is then watched as state 2 from the next frame on.
				Play();
				state = 2;
			}
			else if( state == 2 ){
				if( levelup_particle_list_.Count > 0 && is_end == false ){
					levelup_particle_list_.ToList().ForEach( (p)=>{
						if( p.isPlaying ){
							return;
						}
						
						_BackCamera.gameObject.SetActive( false );
						
						Stop();
						
						GameObject.Destroy( levelup_obj_ );
						levelup_particle_list_.Clear();
						
						// Once the list is cleared, the Count > 0 guard also keeps this phase from
						// running again.
						is_end = true;
					} );
					
					
					
				}
			}

		}

	}

}
