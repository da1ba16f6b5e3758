/*
 * Tweens an overlay alpha from its value at call time to a target over a given number of seconds,
 * driven by Update. FadeIn and FadeOut only supply default targets of 0 and 1. A new Fade call
 * restarts from the current alpha and replaces any pending completion callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 画面全体のフェード
/// 指定の時間をかけて覆いの不透明度を変え、終わったらコールバックを呼ぶ
/// </summary>
public class FadeController : MonoBehaviour
{
	private const float kDefaultTime = 0.5f;

	private Color color_ = Color.black;
	private float alpha_ = 0f;
	private float start_alpha_ = 0f;
	private float target_alpha_ = 0f;
	private float time_ = 0f;
	private float elapsed_ = 0f;
	private bool is_fading_ = false;
	private Action on_complete_ = null;

	/// <summary>
	/// 覆いを外す
	/// </summary>
	public void FadeIn( float time = kDefaultTime, float alpha = 0f, Action on_complete = null )
	{
		Fade( time, alpha, on_complete );
	}

	public void FadeIn( Action on_complete )
	{
		Fade( kDefaultTime, 0f, on_complete );
	}

	/// <summary>
	/// 覆う
	/// </summary>
	public void FadeOut( float time = kDefaultTime, float alpha = 1f, Action on_complete = null )
	{
		Fade( time, alpha, on_complete );
	}

	public void FadeOut( Action on_complete )
	{
		Fade( kDefaultTime, 1f, on_complete );
	}

	/// <summary>
	/// time 秒かけて覆いの不透明度を alpha にする
	/// </summary>
	public void Fade( float time, float alpha, Action on_complete )
	{
		start_alpha_ = alpha_;
		target_alpha_ = alpha;
		time_ = time;
		elapsed_ = 0f;
		on_complete_ = on_complete;
		is_fading_ = true;
	}

	/// <summary>
	/// 覆いの色(不透明度も含む)
	/// </summary>
	public void SetColor( Color color )
	{
		color_ = color;
		alpha_ = color.a;
	}

	private void Update()
	{
		if( !is_fading_ )
		{
			return;
		}

		elapsed_ += Time.deltaTime;
		// With a time of 0 or less, the first Update jumps straight to the target and completes.
		if( elapsed_ < time_ )
		{
			// Fading from 0 to 1 over 0.5 s gives an alpha of 0.4 after 0.2 s.
			alpha_ = Mathf.Lerp( start_alpha_, target_alpha_, elapsed_ / time_ );
			return;
		}

		alpha_ = target_alpha_;
		color_.a = alpha_;
		is_fading_ = false;
		// Cleared before it runs, so a fade started inside the callback keeps its own callback.
		Action on_complete = on_complete_;
		on_complete_ = null;
		if( on_complete != null )
		{
			on_complete();
		}
	}
}
