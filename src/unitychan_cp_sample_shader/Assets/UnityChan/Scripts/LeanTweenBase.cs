/*
 * Base for LeanTween wrappers: subclasses build the forward and reverse tweens in SetTween and
 * SetReverseTween. play and reversePlay then apply the loop type, loop count, delay and completion
 * callback. The most recent tween is kept in descr_, so cancel can stop it while it is still
 * running. When play_on_start_ is set, Start runs the forward tween.
 */
using UnityEngine;

public class LeanTweenBase : MonoBehaviour 
{
	public enum LoopType
	{
		kOnce,
		kLoop,
		kPingPong
	}

    //--------------------------------------------------
    // :: MEMBER_VARIABLE
	//--------------------------------------------------
	[SerializeField]
	protected LeanTweenType tween_type_ = LeanTweenType.linear;

	[SerializeField]
	protected LoopType loop_type_ = LoopType.kOnce;

	/// <summary>
	/// Passed to setLoopCount before the loop type is applied.
	/// </summary>
	[SerializeField]
	protected int loop_count_ = -1;

	[SerializeField]
	protected float delay_ = 0.0f;

	[SerializeField]
	protected bool play_on_start_ = false;

	protected LTDescr descr_ = null;

	//--------------------------------------------------
	// :: PUBLIC_FUNCTION
	//--------------------------------------------------
	public void play(System.Action on_complete = null)
	{
		// The base versions return null, so play and reversePlay need a subclass that overrides
		// them.
		descr_ = SetTween();
		SetLoop(descr_).setDelay(delay_).setOnComplete(on_complete);
	}

	public void reversePlay(System.Action on_complete = null)
	{
		descr_ = SetReverseTween();
		SetLoop(descr_).setDelay(delay_).setOnComplete(on_complete);
	}

	public void cancel()
	{
		// Cancels only while the stored tween id is still tweening.
		if(descr_ != null && LeanTween.isTweening(descr_.uniqueId)) {
			LeanTween.cancel(descr_.uniqueId);
		}
	}
	//--------------------------------------------------
	// :: PROTECTED_FUNCTION
	//--------------------------------------------------
	protected LTDescr SetLoop(LTDescr d)
	{
		d.setLoopCount(loop_count_);

		switch(loop_type_)
		{
		case LoopType.kOnce       : return d.setLoopOnce();
		case LoopType.kLoop       : return d.setLoopClamp();
		case LoopType.kPingPong   : return d.setLoopPingPong();
		}

		// Reached only for a value outside the enum.
		return d.setLoopOnce();
	}

	protected virtual LTDescr SetTween()
	{
		return null;
	}

	protected virtual LTDescr SetReverseTween()
	{
		return null;
	}

    //--------------------------------------------------
    // :: PRIVATE_FUNCTION
    //--------------------------------------------------
	void Start()
	{
		if(play_on_start_) play( null );
	}

}
