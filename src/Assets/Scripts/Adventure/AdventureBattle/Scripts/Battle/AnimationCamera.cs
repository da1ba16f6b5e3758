/*
 * Drives a camera from an AnimationClipPlayer. While the player has a clip playing, each update
 * copies the player's transform onto the camera, and its local scale x, y and z become the near
 * clip, far clip and field of view. SetModSetting sets a facing rotation and mirroring, so the
 * same clip can be replayed from either side of the battle. SaveCameraSetting and
 * LoadCameraSetting take and restore a snapshot of the camera.
 */
using UnityEngine;

namespace Battle
{
	/**
	* カメラアニメーション
	*/
	public class AnimationCamera
	: MonoBehaviour
	{
		// ターゲットカメラ
		[SerializeField]
		Camera target_camera_;
		public Camera target_camera
		{
			get{return target_camera_;}
		}

		// アニメーションプレイヤー
		[SerializeField]
		AnimationClipPlayer animation_clip_player_;

		/**
		* 再生中
		*/
		public bool is_playing
		{
			get{return animation_clip_player_.is_playing;}
		}

		// 向き
		Quaternion position_rotation_ = Quaternion.identity;
		/// <summary>
		/// Write-only; the mirrored clip positions and rotations are pre-multiplied by this.
		/// </summary>
		public Quaternion position_rotation
		{
			set{position_rotation_ = value;}
		}

		// 反転するか.
		bool mirror_ = false;
		public bool mirror
		{
			set{mirror_ = value;}
		}

		// カメラ設定
		Vector3 saved_position_;
		/// <summary>
		/// Written only by SaveCameraSetting; LoadCameraSetting writes these back as they are.
		/// </summary>
		Quaternion saved_rotation_;
		float saved_near_clip_;
		float saved_far_clip_;
		float saved_field_of_view_;

		/**
		* 更新通知
		*/
		public event System.Action on_update;

		/**
		* アニメーションクリップ設定
		*/
		public void SetAnimationClip(AnimationClip clip)
		{
			animation_clip_player_.SetClip(clip);
		}

		/**
		* アニメーション時間のリセット
		*/
		public void ResetTimer()
		{
			animation_clip_player_.ResetTimer();
		}

		/**
		* 設定を保存
		*/
		public void SaveCameraSetting()
		{
			saved_position_ = target_camera_.transform.localPosition;
			saved_rotation_ = target_camera_.transform.localRotation;
			saved_near_clip_ = target_camera_.nearClipPlane;
			saved_far_clip_ = target_camera_.farClipPlane;
			saved_field_of_view_ = target_camera_.fieldOfView;
		}

		/**
		* 設定をロードする
		*/
		public void LoadCameraSetting()
		{
			target_camera_.transform.localPosition = saved_position_;
			target_camera_.transform.localRotation = saved_rotation_;
			target_camera_.nearClipPlane = saved_near_clip_;
			target_camera_.farClipPlane = saved_far_clip_;
			target_camera_.fieldOfView = saved_field_of_view_;
		}

		/**
		* 別のキャラクターを相手にした向きにする
		*/
		public void SetModSetting(Battle.Character character)
		{
			position_rotation_ = character.transform.localRotation;
			// Party index 0 plays unmirrored, and any other index plays mirrored.
			mirror_ = character.party.index == 0 ? false : true;
		}

		/**
		* 攻撃目標に対して向いた向きにする
		*/
		public void SetModSetting(Battle.Party party)
		{
			position_rotation_ = party.GetRotationLookAtOpponent();
			mirror_ = party.index == 0 ? false : true;
		}

		/**
		* 向きをリセットする.
		*/
		public void ResetModSetting()
		{
			position_rotation_ = Quaternion.identity;
			mirror_ = false;
		}

		/**
		* 更新
		*/
		void Update()
		{
			// Unity calls this with the real frame time; the public overload takes an explicit
			// step.
			Update(Time.deltaTime);
		}

		/**
		* 更新
		*/
		public void Update(float delta_time)
		{
			// アニメーション更新
			if(animation_clip_player_.is_playing){
				// 時間が進んでいれば更新
				animation_clip_player_.Update(delta_time);

				// アニメーションアニメーションをかける
				Transform trans = target_camera_.transform;
				// SampleAnimation moves this transform, and its values are then copied to the
				// camera.
				Transform source = animation_clip_player_.transform;
				trans.localPosition = ModVector3(source.localPosition);
				trans.localRotation = ModQuaternion(source.localRotation);
				Vector3 scale = source.localScale;
				// Scale carries the clip settings: for example, scale (0.3, 1000, 40) gives near
				// 0.3, far 1000 and a field of view of 40.
				target_camera_.nearClipPlane = scale.x;
				target_camera_.farClipPlane = scale.y;
				target_camera_.fieldOfView = scale.z;

				// Raised only on updates where a clip is playing.
				if(on_update != null){
					on_update();
				}
			}
		}

		/**
		* Vector3 を mod する
		*/
		Vector3 ModVector3(Vector3 v)
		{
			// 反転
			if(mirror_){
				// Reflects the position across the YZ plane.
				v.x = -v.x;
			}

			// 回転反映
			v = this.position_rotation_ * v;

			return v;
		}

		/**
		* Quaternion を mod する
		*/
		Quaternion ModQuaternion(Quaternion q)
		{
			// 反転
			if(mirror_){
				// The matching reflection for a rotation negates y and z, so a 90 degree yaw
				// becomes -90.
				q.y = -q.y;
				q.z = -q.z;
			}

			// 回転反映
			q = this.position_rotation_ * q;

			// The mirror is applied first, in clip space, and only then is the facing rotation
			// added.
			return q;
		}
	}
}
