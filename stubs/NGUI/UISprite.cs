// Part of the NGUI stand-in: UISprite, a widget showing one sprite of an atlas.
using UnityEngine;

/// <summary>
/// Keeps its atlas and sprite name.
/// </summary>
public class UISprite : UIBasicSprite
{
	[HideInInspector][SerializeField] UIAtlas atlas_;
	[SerializeField] string sprite_name_;

	public UIAtlas atlas
	{
		get
		{
			return atlas_;
		}
		set
		{
			atlas_ = value;
			mChanged = true;
		}
	}

	public string spriteName
	{
		get
		{
			return sprite_name_;
		}
		set
		{
			sprite_name_ = value;
			mChanged = true;
		}
	}

	public override Material material
	{
		get
		{
			return atlas_ != null ? atlas_.spriteMaterial : null;
		}
	}

	/// <summary>
	/// The atlas's data for the sprite shown, or null.
	/// </summary>
	public UISpriteData GetAtlasSprite()
	{
		return atlas_ != null ? atlas_.GetSprite(sprite_name_) : null;
	}

	/// <summary>
	/// A simple or filled sprite takes the size of its sprite with its padding.
	/// </summary>
	public override void MakePixelPerfect()
	{
		var sprite = GetAtlasSprite();
		if (sprite == null || (type != Type.Simple && type != Type.Filled))
		{
			return;
		}
		float pixel_size = atlas_.pixelSize;
		int w = Mathf.RoundToInt(pixel_size * (sprite.width + sprite.paddingLeft + sprite.paddingRight));
		int h = Mathf.RoundToInt(pixel_size * (sprite.height + sprite.paddingTop + sprite.paddingBottom));
		SetDimensions(w, h);
	}
}
