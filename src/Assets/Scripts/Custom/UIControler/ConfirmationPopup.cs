/*
 * Base pop-up animation built on LeanTween. Open resets root to init_position at full scale, then
 * fades window_sprite in after delay_time while moving root to zero, and calls OpenComplete at the
 * end. Close fades out while scaling to hide_scale, then CloseComplete clears is_open. is_open
 * turns true as soon as Open starts and stays true through the close animation, so a second Open
 * is ignored until CloseComplete runs.
 */
using UnityEngine;

public class ConfirmationPopup : MonoBehaviour 
{
	[SerializeField]
	protected float move_time;
	[SerializeField]
	protected float alpha_time;
	[SerializeField]
	protected float delay_time;

	[SerializeField]
	protected float hide_move_time;
	[SerializeField]
	protected float hide_alpha_time;

	[SerializeField]
	protected Transform root = null;
	[SerializeField]
	protected UISprite window_sprite = null;

	[SerializeField]
	protected Vector3 init_position = Vector3.zero;
	[SerializeField]
	protected Vector3 hide_scale = Vector3.zero;

	protected bool is_open = false;
	public bool IsOpen { get { return is_open; } }

	public virtual void Open ()
	{
		if (IsOpen) { return; }

		root.localPosition = init_position;
		root.localScale = Vector3.one;
		window_sprite.alpha = 0;

		is_open = true;

		LeanTween.value(root.gameObject, AlphaUpdate, 0f, 1f, alpha_time).setDelay(delay_time);
		LeanTween.move(root.gameObject, Vector3.zero, move_time).setOnComplete(OpenComplete);
	}

	public virtual void Close ()
	{
		if (!IsOpen) { return; }

        LeanTween.value(root.gameObject, AlphaUpdate, 1f, 0f, hide_alpha_time);
        LeanTween.scale(root.gameObject, hide_scale, hide_move_time).setOnComplete(CloseComplete);
	}

	protected virtual void OpenComplete ()
	{
	}

	protected virtual void CloseComplete ()
    {
		is_open = false;
	}

	/// <summary>
	/// Tween callback that writes the interpolated alpha to the window sprite.
	/// </summary>
	protected void AlphaUpdate (float alpha)
	{
		window_sprite.alpha = alpha;
	}

}
