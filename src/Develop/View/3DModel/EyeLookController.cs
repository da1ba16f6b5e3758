/*
 * Look turns each eye in eyes_ toward the target, at most 20 degrees away from the rest rotation
 * recorded in Awake. The eyes ease there, or snap when immediate_ is set.
 */
using UnityEngine;

/// <summary>
/// 目を目標(Transform か位置)に向ける(顔のモデルに付いている)
/// </summary>
public class EyeLookController : MonoBehaviour
{
	private const float kMaxAngle		= 20f;		// 目が向ける角度の上限
	private const float kResponsiveness	= 10f;

	[SerializeField]
	private Transform[]		eyes_ = new Transform[0];

	[System.NonSerialized]
	public bool				look_target_	= false;	// 目標を見るか
	[System.NonSerialized]
	public bool				immediate_		= false;	// すぐに向くか

	private Quaternion[]	rest_rotations_;
	private Transform		target_transform_;
	private Vector3			target_position_;

	public void SetTargetTransform( Transform target )
	{
		target_transform_ = target;
	}

	public void SetTargetPosition( Vector3 target )
	{
		// Setting a position clears the Transform target; a Transform set later takes precedence
		// over the stored position.
		target_transform_ = null;
		target_position_ = target;
	}

	/// <summary>
	/// 目を目標へ向ける(目標を見ないときは正面へ戻す)
	/// </summary>
	public void Look()
	{
		for( int i = 0; i < eyes_.Length; ++i )
		{
			Transform eye = eyes_[i];
			Quaternion goal = rest_rotations_[i];
			if( look_target_ )
			{
				Vector3 target = target_transform_ != null ? target_transform_.position : target_position_;
				Quaternion parent = eye.parent.rotation;
				Quaternion turn = Quaternion.FromToRotation( parent * rest_rotations_[i] * Vector3.forward, target - eye.position );
				float angle = Quaternion.Angle( Quaternion.identity, turn );
				// The Slerp fraction caps the turn: a target 40 degrees off gives 20/40 = 0.5, so
				// 20 degrees, while 10 degrees off gives 1, the full 10 degrees.
				goal = Quaternion.Inverse( parent ) * Quaternion.Slerp( Quaternion.identity, turn, kMaxAngle / Mathf.Max( angle, kMaxAngle ) ) * parent * rest_rotations_[i];
			}
			// Eases by kResponsiveness times the frame time, which at 60 fps is about 0.17 of the
			// remaining gap per call.
			eye.localRotation = immediate_ ? goal : Quaternion.Slerp( eye.localRotation, goal, kResponsiveness * Time.deltaTime );
		}
	}

	private void Awake()
	{
		// Look reads these rest rotations, so it must not run before Awake.
		rest_rotations_ = new Quaternion[eyes_.Length];
		for( int i = 0; i < eyes_.Length; ++i )
		{
			rest_rotations_[i] = eyes_[i].localRotation;
		}
	}
}
