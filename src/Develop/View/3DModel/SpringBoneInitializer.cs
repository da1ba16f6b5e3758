/*
 * Records each listed bone's local rotation in Init. SpringUpdate then eases the bones back toward
 * those rotations, and PositionReset snaps them there. Init must run first, because both loops run
 * over the recorded rotations.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 揺れ物(髪・スカートのボーン)の制御
/// Init で揺れ物の静止した向きを覚え、毎フレーム静止した向きへ戻していく
/// </summary>
public class SpringBoneInitializer : MonoBehaviour
{
	private const float kStiffness = 0.2f;		// 1フレームで静止した向きに戻る割合

	[SerializeField]
	private List<Transform> spring_bones_ = new List<Transform>();

	private List<Quaternion> rest_rotations_ = new List<Quaternion>();

	/// <summary>
	/// 揺れ物の静止した向きを覚える
	/// </summary>
	public void Init()
	{
		rest_rotations_.Clear();
		foreach( Transform bone in spring_bones_ )
		{
			rest_rotations_.Add( bone.localRotation );
		}
	}

	/// <summary>
	/// 揺れ物を静止した向きに近づける
	/// </summary>
	public void SpringUpdate()
	{
		for( int i = 0; i < rest_rotations_.Count; ++i )
		{
			// A Slerp factor of 0.2 closes a fifth of the remaining angle per call, so 30 degrees
			// off becomes 24, then about 19.
			spring_bones_[i].localRotation = Quaternion.Slerp( spring_bones_[i].localRotation, rest_rotations_[i], kStiffness );
		}
	}

	/// <summary>
	/// 揺れ物を静止した向きにする
	/// </summary>
	public void PositionReset()
	{
		for( int i = 0; i < rest_rotations_.Count; ++i )
		{
			spring_bones_[i].localRotation = rest_rotations_[i];
		}
	}
}
