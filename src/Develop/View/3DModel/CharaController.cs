/*
 * Front for a 3D character that sends model work to the ModelController and motion work to the
 * MotionController on the same object. Awake caches the three required components and subscribes
 * to the model's body and face creation events. Once a body exists, its Animator, its neck, head
 * and chest locators and the spring bones are set up. Once a face exists, its Animator and eye
 * look are set up. Move and Rotate tween this object with LeanTween.
 */
using System;
using UnityEngine;

/// <summary>
/// 3Dキャラクターの制御
/// 同じオブジェクトのモデル制御(ModelController)とモーション制御(MotionController)をまとめて扱う
/// モデルの体・顔ができたら、そのアニメーターと頭・目の向きの制御をモーション制御に渡す
/// </summary>
[RequireComponent( typeof( ModelController ) )]
[RequireComponent( typeof( MotionController ) )]
[RequireComponent( typeof( SpringBoneInitializer ) )]
public class CharaController : MonoBehaviour
{
	private ModelController			model_controller_;
	private MotionController		motion_controller_;
	private SpringBoneInitializer	spring_bone_initializer_;

	/// <summary>
	/// モデルを作る(体・髪・顔)
	/// </summary>
	public void CreateModel( AvatarEquipment body, AvatarEquipment hair, AvatarEquipment face )
	{
		model_controller_.CreateModel( body, hair, face );
	}

	public void SetParts( AvatarEquipment avatar_equipment )
	{
		model_controller_.SetParts( avatar_equipment );
	}

	public void SetDefaultHairData( AvatarEquipment hair )
	{
		model_controller_.SetDefaultHairData( hair );
	}

	public void ShowWeapon( bool is_show )
	{
		model_controller_.ShowWeapon( is_show );
	}

	public void SetAlpha( float alpha )
	{
		model_controller_.SetAlpha( alpha );
	}

	/// <summary>
	/// 頭のロケーター
	/// </summary>
	public Transform GetHead()
	{
		return model_controller_.GetLocator( ModelLocator.kHead );
	}

	public void SetAnimatorController( RuntimeAnimatorController anim_controller )
	{
		motion_controller_.SetAnimatorController( anim_controller );
	}

	public void SetFaceAnimatorController( RuntimeAnimatorController face_anim_controller )
	{
		motion_controller_.SetFaceAnimatorController( face_anim_controller );
	}

	/// <summary>
	/// 体のアニメーションを再生する(終わったら callback)
	/// </summary>
	public void PlayAnimation( string state, float normalize_time = float.NegativeInfinity, Action callback = null )
	{
		motion_controller_.Play( state, normalize_time, callback );
	}

	public void CrossFade( string state, float fade_time = 0.5f, float normalize_time = float.NegativeInfinity, Action callback = null )
	{
		motion_controller_.CrossFade( state, fade_time, normalize_time, callback );
	}

	/// <summary>
	/// 表情を変える(表情のID)
	/// </summary>
	public void ChangeFace( string state )
	{
		// Makes the same FacePlay call as the FacePlay method below.
		motion_controller_.FacePlay( state );
	}

	public void FacePlay( string state )
	{
		motion_controller_.FacePlay( state );
	}

	public void ChangeBody( AvatarEquipment body )
	{
		model_controller_.ChangeBody( body );
	}

	/// <summary>
	/// The Transform and Vector3 overloads of SetHeadTarget reach different MotionController
	/// methods; the same holds for SetEyeTarget.
	/// </summary>
	public void SetHeadTarget( Transform target )
	{
		motion_controller_.SetHeadLookTransform( target );
	}

	public void SetHeadTarget( Vector3 target )
	{
		motion_controller_.SetHeadLookPosition( target );
	}

	public void SetEyeTarget( Transform target )
	{
		motion_controller_.SetEyeLookTransform( target );
	}

	public void SetEyeTarget( Vector3 target )
	{
		motion_controller_.SetEyeLookPosition( target );
	}

	public void LookHeadTarget( bool look_target, bool immediate = false )
	{
		motion_controller_.LookHeadTarget( look_target, immediate );
	}

	public void LookEyeTarget( bool look_target, bool immediate = false )
	{
		motion_controller_.LookEyeTarget( look_target, immediate );
	}

	public void SetHeadLookOverrideAnim( bool is_override )
	{
		motion_controller_.SetHeadLookOverrideAnim( is_override );
	}

	/// <summary>
	/// ローカル位置へ time 秒で移動する
	/// </summary>
	public void Move( Vector3 position, float time )
	{
		// Tweens localPosition, not the world position, over time seconds; TweenCancel stops it.
		LeanTween.moveLocal( gameObject, position, time );
	}

	/// <summary>
	/// ローカルの角度へ time 秒で回す
	/// </summary>
	public void Rotate( Vector3 angle, float time )
	{
		LeanTween.rotateLocal( gameObject, angle, time );
	}

	/// <summary>
	/// その対象の移動・回転を止める
	/// </summary>
	public void TweenCancel( GameObject target )
	{
		// Cancels each LeanTween tween on the given object, which need not be this character.
		LeanTween.cancel( target );
	}

	/// <summary>
	/// 揺れ物を今の位置で静止させる(移動・回転の後)
	/// </summary>
	public void ResetSpring()
	{
		spring_bone_initializer_.PositionReset();
	}

	// 体ができたらアニメーター・頭の向き・揺れ物を設定する
	private void OnCreateBody( Transform body )
	{
		// Passing true also searches inactive children, so an Animator under an inactive object in
		// the body is still found.
		motion_controller_.SetAnimator( body.GetComponentInChildren<Animator>( true ) );
		motion_controller_.InitHeadLookController( model_controller_.GetLocator( ModelLocator.kNeck ), model_controller_.GetLocator( ModelLocator.kHead ), model_controller_.GetLocator( ModelLocator.kChest ) );
		// Spring bones are set up after the animator and head look, each time a body is created.
		spring_bone_initializer_.Init();
	}

	// 顔ができたら表情のアニメーターと目の向きを設定する
	private void OnCreateFace( Transform face )
	{
		motion_controller_.SetFaceAnimator( face.GetComponentInChildren<Animator>( true ) );
		motion_controller_.InitEyeLookController( face );
	}

	/// <summary>
	/// Every public method uses these cached controllers, so none may be called before Awake; only
	/// creation events raised after the subscriptions below reach the handlers.
	/// </summary>
	private void Awake()
	{
		model_controller_ = GetComponent<ModelController>();
		motion_controller_ = GetComponent<MotionController>();
		spring_bone_initializer_ = GetComponent<SpringBoneInitializer>();
		// MotionController gets the same SpringBoneInitializer that ResetSpring uses.
		motion_controller_.SetSpringBoneInitializer( spring_bone_initializer_ );
		model_controller_.CreateBodyEvent += OnCreateBody;
		model_controller_.CreateFaceEvent += OnCreateFace;
	}
}
