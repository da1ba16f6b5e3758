// Part of the NGUI stand-in: UITexture, a widget showing one texture.
using UnityEngine;

/// <summary>
/// Keeps its texture and material.
/// </summary>
public class UITexture : UIBasicSprite
{
	[SerializeField] Texture texture_;
	[SerializeField] Material material_;

	public override Texture mainTexture
	{
		get
		{
			if (texture_ != null)
			{
				return texture_;
			}
			return material_ != null ? material_.mainTexture : null;
		}
		set
		{
			texture_ = value;
			mChanged = true;
		}
	}

	public override Material material
	{
		get
		{
			return material_;
		}
		set
		{
			material_ = value;
			mChanged = true;
		}
	}

	/// <summary>
	/// Takes the size of the texture.
	/// </summary>
	public override void MakePixelPerfect()
	{
		var tex = mainTexture;
		if (tex != null)
		{
			SetDimensions(tex.width, tex.height);
		}
	}
}
