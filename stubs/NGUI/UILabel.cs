// Part of the NGUI stand-in: UILabel, a widget showing text. The text is kept, not drawn.
using UnityEngine;

/// <summary>
/// Keeps its text, font size and effect colour.
/// </summary>
public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] string text_ = "";
	[SerializeField] int font_size_ = 16;
	[SerializeField] Color effect_color_ = Color.black;

	public string text
	{
		get
		{
			return text_;
		}
		set
		{
			text_ = value;
			mChanged = true;
		}
	}

	public int fontSize
	{
		get
		{
			return font_size_;
		}
		set
		{
			font_size_ = value;
			mChanged = true;
		}
	}

	/// <summary>
	/// The size of the label's (dynamic) font: its font size.
	/// </summary>
	public int defaultFontSize
	{
		get
		{
			return font_size_;
		}
	}

	public Color effectColor
	{
		get
		{
			return effect_color_;
		}
		set
		{
			effect_color_ = value;
			mChanged = true;
		}
	}
}
