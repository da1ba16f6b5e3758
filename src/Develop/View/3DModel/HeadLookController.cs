/*
 * Bends the last bone of each BendingSegment toward a target. Look measures the turn from the
 * bone's headLookVector direction, taken from the stored rest rotation or the current one, to the
 * target. Turns at or below thresholdAngleDifference are skipped. Larger ones bend by
 * bendingMultiplier times the smaller of the turn and maxBendingAngle.
 */
using UnityEngine;

/// <summary>
/// 首から頭までの曲がり(BendingSegment)
/// </summary>
[System.Serializable]
public class BendingSegment
{
	public Transform	firstTransform;
	public Transform	lastTransform;
	public float		thresholdAngleDifference	= 0f;
	public float		bendingMultiplier			= 0.6f;
	public float		maxAngleDifference			= 30f;
	public float		maxBendingAngle				= 80f;
	public float		responsiveness				= 5f;

	/// <summary>
	/// Stays identity until HeadLookController.Init records the bone's local rotation.
	/// </summary>
	[System.NonSerialized]
	public Quaternion	rest_rotation_				= Quaternion.identity;
}

/// <summary>
/// 頭を目標(Transform か位置)に向ける
/// 曲がりの最後のボーンを、静止した向きから目標の方へ bendingMultiplier の割合で曲げる(maxBendingAngle まで)
/// </summary>
public class HeadLookController : MonoBehaviour
{
	public BendingSegment[]	segments			= new BendingSegment[0];
	public Transform		rootNode;
	public Vector3			headLookVector		= Vector3.forward;
	public bool				overrideAnimation	= false;	// true: 覚えた向き、false: アニメーションの向きから曲げる

	[System.NonSerialized]
	public bool				look_target_		= false;	// 目標を見るか
	[System.NonSerialized]
	public bool				immediate_			= false;	// すぐに向くか

	private Transform		target_transform_;
	private Vector3			target_position_;

	/// <summary>
	/// 曲がりの静止した向きを覚える
	/// </summary>
	public void Init()
	{
		// Call while the bones are in their rest pose; with overrideAnimation set, Look bends from
		// what is stored here.
		foreach( BendingSegment segment in segments )
		{
			segment.rest_rotation_ = segment.lastTransform.localRotation;
		}
	}

	public void SetTargetTransform( Transform target )
	{
		target_transform_ = target;
	}

	public void SetTargetPosition( Vector3 target )
	{
		target_transform_ = null;
		target_position_ = target;
	}

	/// <summary>
	/// 頭を目標へ向ける(目標を見ないときは静止した向きへ戻す)
	/// </summary>
	public void Look()
	{
		foreach( BendingSegment segment in segments )
		{
			Transform bone = segment.lastTransform;
			// With overrideAnimation false and no target, goal equals the current rotation, so the
			// bone is left unchanged.
			Quaternion rest = overrideAnimation ? segment.rest_rotation_ : bone.localRotation;
			Quaternion goal = rest;
			if( look_target_ )
			{
				Vector3 target = target_transform_ != null ? target_transform_.position : target_position_;
				Quaternion parent = bone.parent.rotation;
				Quaternion bend = Quaternion.FromToRotation( parent * rest * headLookVector, target - bone.position );
				float angle = Quaternion.Angle( Quaternion.identity, bend );
				if( angle > segment.thresholdAngleDifference )
				{
					// A 100 degree turn with multiplier 0.6 and max 80 gives rate 0.6 × 0.8 =
					// 0.48, a 48 degree bend; a 30 degree turn gets rate 0.6, so 18 degrees.
					float rate = segment.bendingMultiplier * Mathf.Min( 1f, segment.maxBendingAngle / angle );
					goal = Quaternion.Inverse( parent ) * Quaternion.Slerp( Quaternion.identity, bend, rate ) * parent * rest;
				}
			}
			bone.localRotation = immediate_ ? goal : Quaternion.Slerp( bone.localRotation, goal, segment.responsiveness * Time.deltaTime );
		}
	}
}
