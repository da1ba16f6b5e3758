/*
 * Scales its GameObject with LeanTween over time_ seconds: play tweens toward to_, and reversePlay
 * back to from_. Awake snaps the scale to from_, and reset does the same at any time.
 */
using UnityEngine;

public class LeanTweenScale : LeanTweenBase 
{
    //--------------------------------------------------
    // :: MEMBER_VARIABLE
    //--------------------------------------------------
	[SerializeField]
	private Vector3 from_ = Vector3.one;
    [SerializeField]
	private Vector3 to_ = Vector3.one;
	[SerializeField]
	private float time_ = 1.0f;
	//--------------------------------------------------
	// :: PUBLIC_FUNCTION
	//--------------------------------------------------
	public void reset()
	{
		transform.localScale = from_;
	}
	//--------------------------------------------------
	// :: PROTECTED_FUNCTION
	//--------------------------------------------------
	protected override LTDescr SetTween()
	{
		return LeanTween.scale(gameObject, to_,time_);
	}

	protected override LTDescr SetReverseTween()
	{
		return LeanTween.scale(gameObject, from_,time_);
	}

    //--------------------------------------------------
    // :: PRIVATE_FUNCTION
    //--------------------------------------------------
	void Awake()
	{
		reset();
	}

    /// <summary>
    /// Length of one pass only; delay and loops are not included.
    /// </summary>
    public float GetAnimationTime()
    {
        return time_;
    }
}
