// Part of the NGUI stand-in: UIAtlas, a texture holding many sprites.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites of an atlas and the material that draws them. A blank atlas (missing art) holds no sprite.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material_;
	[SerializeField] List<UISpriteData> sprites_ = new List<UISpriteData>();
	[SerializeField] float pixel_size_ = 1f;
	[SerializeField] bool premultiplied_alpha_;

	public Material spriteMaterial
	{
		get
		{
			return material_;
		}
		set
		{
			material_ = value;
		}
	}

	public List<UISpriteData> spriteList
	{
		get
		{
			return sprites_;
		}
	}

	public bool premultipliedAlpha
	{
		get
		{
			return premultiplied_alpha_;
		}
	}

	public float pixelSize
	{
		get
		{
			return pixel_size_;
		}
	}

	/// <summary>
	/// The sprite of that name, or null.
	/// </summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		return sprites_.Find(s => s.name == name);
	}
}
