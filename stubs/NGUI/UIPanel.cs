// Part of the NGUI stand-in: UIPanel, which in NGUI draws the widgets below it, clipped to a region.
using UnityEngine;

/// <summary>
/// Keeps its alpha, depth and clip region. The region is in the panel's own space: baseClipRegion (centre x, y, size z, w) moved by clipOffset.
/// </summary>
public class UIPanel : UIRect
{
	[SerializeField] float alpha_ = 1f;
	[SerializeField] int depth_;
	[SerializeField] Vector4 clip_range_ = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 clip_softness_ = new Vector2(4f, 4f);
	[SerializeField] Vector2 clip_offset_ = Vector2.zero;

	public override float alpha
	{
		get
		{
			return alpha_;
		}
		set
		{
			alpha_ = Mathf.Clamp01(value);
		}
	}

	public int depth
	{
		get
		{
			return depth_;
		}
		set
		{
			depth_ = value;
		}
	}

	public Vector2 clipOffset
	{
		get
		{
			return clip_offset_;
		}
		set
		{
			clip_offset_ = value;
		}
	}

	public Vector4 baseClipRegion
	{
		get
		{
			return clip_range_;
		}
		set
		{
			clip_range_ = value;
		}
	}

	public Vector2 clipSoftness
	{
		get
		{
			return clip_softness_;
		}
		set
		{
			clip_softness_ = value;
		}
	}

	/// <summary>
	/// The visible region: centre x, y and size z, w.
	/// </summary>
	public Vector4 finalClipRegion
	{
		get
		{
			return new Vector4(clip_range_.x + clip_offset_.x, clip_range_.y + clip_offset_.y, clip_range_.z, clip_range_.w);
		}
	}

	public float height
	{
		get
		{
			return clip_range_.w;
		}
	}
}
