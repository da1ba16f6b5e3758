/*
 * Switches a busy indicator made of two rotation tweens and one color tween between looping
 * playback and single-pass mode, always changing all three together.
 */
using UnityEngine;


public class TransactionIcon : MonoBehaviour
{
	[SerializeField] TweenRotation	icon_base_			= null;
	[SerializeField] TweenRotation	icon_core_			= null;
	[SerializeField] TweenColor		icon_anm_frame_		= null;
	public void animacionEnables( bool in_enables )
	{
		if( in_enables == true ){
			this.icon_base_.style		= UITweener.Style.Loop;
			this.icon_core_.style		= UITweener.Style.Loop;
			this.icon_anm_frame_.style	= UITweener.Style.Loop;
			
			this.icon_base_.PlayForward();
			this.icon_core_.PlayForward();
			this.icon_anm_frame_.PlayForward();
		}else{
			// Disabling only sets the style to Once and does not stop playback here, so each tween
			// runs out its current pass.
			this.icon_base_.style		= UITweener.Style.Once;
			this.icon_core_.style		= UITweener.Style.Once;
			this.icon_anm_frame_.style	= UITweener.Style.Once;
		}
	}
}
