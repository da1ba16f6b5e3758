/*
 * Shows or hides the sprite and label together by toggling their components, which leaves the
 * GameObject itself active.
 */
using UnityEngine;

public class DiscriptionCtrl : MonoBehaviour {

	[SerializeField]
	private UISprite	_Sprite;
	[SerializeField]
	private UILabel		_Label;

	public void SetEnable( bool flag )
	{
		_Sprite.enabled = flag;
		_Label.enabled = flag;
	}
}
