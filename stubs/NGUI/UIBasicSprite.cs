// Part of the NGUI stand-in: UIBasicSprite, the base of UISprite and UITexture.
/// <summary>
/// How the picture fills the widget.
/// </summary>
public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	[UnityEngine.SerializeField] Type type_ = Type.Simple;
	[UnityEngine.SerializeField] float fill_amount_ = 1f;

	public Type type
	{
		get
		{
			return type_;
		}
		set
		{
			type_ = value;
			mChanged = true;
		}
	}

	/// <summary>
	/// The filled part (0..1) of a Filled sprite.
	/// </summary>
	public float fillAmount
	{
		get
		{
			return fill_amount_;
		}
		set
		{
			fill_amount_ = UnityEngine.Mathf.Clamp01(value);
			mChanged = true;
		}
	}
}
