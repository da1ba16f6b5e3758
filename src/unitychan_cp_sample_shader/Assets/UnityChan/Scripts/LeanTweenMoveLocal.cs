/*
 * Moves its GameObject in local space with LeanTween: play tweens toward to_, and reversePlay
 * tweens back to base_vec_. Awake sets base_vec_ to the starting local position. The setters
 * change the target, return point and duration used by the next play.
 */
using UnityEngine;

public class LeanTweenMoveLocal : LeanTweenBase 
{
    //--------------------------------------------------
    // :: MEMBER_VARIABLE
    //--------------------------------------------------
	[SerializeField]
	private Vector3 to_ = Vector3.zero;
	[SerializeField]
	private float time_ = 1.0f;

	private Vector3 base_vec_ = Vector3.zero;
	//--------------------------------------------------
	// :: PUBLIC_FUNCTION
	//--------------------------------------------------

	public Vector3 to
	{
		set { to_ = value; }
	}

	public Vector3 base_vec
	{
		set { base_vec_ = value; }
	}

	public float time
	{
		set { time_ = value; }
	}
	//--------------------------------------------------
	// :: PROTECTED_FUNCTION
	//--------------------------------------------------

	protected override LTDescr SetTween()
	{
		return LeanTween.moveLocal(gameObject, to_, time_);
	}

	protected override LTDescr SetReverseTween()
	{
		// Returns to base_vec_, not to where play began, so a changed base_vec sends the object to
		// that new point.
		return LeanTween.moveLocal(gameObject, base_vec_, time_);
	}
		
    //--------------------------------------------------
    // :: PRIVATE_FUNCTION
    //--------------------------------------------------
	void Awake()
	{
		base_vec_ = transform.localPosition;
	}
}
