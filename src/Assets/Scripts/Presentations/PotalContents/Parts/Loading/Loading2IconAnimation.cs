/*
 * Loops a hop animation on the icon while it is enabled: squash, jump up and back down along a
 * height curve, squash on landing, then rest for wait_time_. local_scale_ keeps the scale between
 * steps, so changes to y keep the x value.
 */
using UnityEngine;
using System.Collections;

public class Loading2IconAnimation : MonoBehaviour {

	IEnumerator animation_enumerator_ = null;
	
	Vector3 local_scale_ = Vector3.one;

	[SerializeField]
	float jump_scale_time_;

	[SerializeField]
	float jump_time_;

	[SerializeField]
	float height_;

	[SerializeField]
	float jump_y_scale_ = 1.0f;

	[SerializeField]
	float wait_time_;
	
	void OnEnable () {
		// Re-enabling resets scale and position, which also clears any flip.
		local_scale_ = Vector3.one;
		transform.localScale = local_scale_;
		UpdatePosition(0.0f);
		animation_enumerator_ = AnimationCoroutine();
		StartCoroutine(animation_enumerator_);
	}

	void OnDisable()
	{
		if(animation_enumerator_ != null)
		{
			StopCoroutine(animation_enumerator_);
		}
	}

	IEnumerator AnimationCoroutine()
	{
		// The waits are built once per start, so changed times take effect only after re-enabling.
		WaitForSeconds jump_scale_wait = new WaitForSeconds(jump_scale_time_);
		WaitForSeconds wait = new WaitForSeconds(wait_time_);
		while(true)
		{
			local_scale_.y = jump_y_scale_;
			transform.localScale = local_scale_;

			yield return jump_scale_wait;
			
			local_scale_.y = 1.0f;
			transform.localScale = local_scale_;
			//jump
			for(float timer = Time.deltaTime; timer < jump_time_; timer += Time.deltaTime)
			{
				// The timer runs from one frame's delta to just under jump_time_, so t stays
				// within (0,1), and UpdatePosition(0) afterwards puts the icon back on the ground.
				float t = timer / jump_time_;
				UpdatePosition(t);
				yield return null;
			}
			UpdatePosition(0.0f);

			local_scale_.y = jump_y_scale_;
			transform.localScale = local_scale_;
			yield return jump_scale_wait;
			local_scale_.y = 1.0f;
			transform.localScale = local_scale_;
			yield return wait;
		}
	}

	void UpdatePosition(float t)
	{
		transform.localPosition = new Vector3(0.0f, height_ * ParabolaTime(t), 0.0f);
	}

	void Flip()
	{
		// Flips through local_scale_, so later y-scale writes keep the mirroring.
		local_scale_.x = -local_scale_.x;
		transform.localScale = local_scale_;
	}

	/// <summary>
	/// Rises as (2t)^2 to 1 at t = 0.5, then falls as (2-2t)^2; t = 0.25 and t = 0.75 both give
	/// 0.25, so the arc peaks at height_ halfway through.
	/// </summary>
	float ParabolaTime(float t)
	{
		float r = t * 2.0f;
		float y = 0.0f;
		if(t < 0.5f)
		{
			y = r * r;
		}else
		{
			float v = 2.0f - r;
			y = v * v;
		}
		return y;
	}
}
