/*
 * A single tab button. Initialize sets its text, draw depth and click action, and Open and Close
 * swap the sprite and the IsOpen flag that TabController reads. NGUI's OnClick message is
 * forwarded to the stored action.
 */
using System;
using UnityEngine;

/// <summary>
/// TabController が並べるタブ一つ、押されると登録された処理を呼ぶ
/// </summary>
public class TabItem : MonoBehaviour
{
	[SerializeField]
	protected UISprite _Sprite;
	[SerializeField]
	protected UILabel _Label;

	protected bool is_open_ = false;
	private Action on_click_;

	public bool IsOpen
	{
		get { return is_open_; }
	}

	public void Initialize(string in_text, int in_depth, Action in_on_click)
	{
		_Label.text = in_text;
		_Sprite.depth = in_depth;
		// One depth above the sprite keeps the label drawn on top of it.
		_Label.depth = in_depth + 1;
		on_click_ = in_on_click;
	}

	public virtual void Open()
	{
		_Sprite.spriteName = "tab_00";
		is_open_ = true;
	}

	public virtual void Close()
	{
		_Sprite.spriteName = "tab_01";
		is_open_ = false;
	}

	private void OnClick()
	{
		if (on_click_ != null)
		{
			on_click_();
		}
	}
}
