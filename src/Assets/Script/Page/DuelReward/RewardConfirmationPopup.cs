/*
 * Confirmation popup with a title and an item sprite. Open fills both and re-enables OK before the
 * base open. OnOkButton disables OK so a single press closes the popup, which deactivates its
 * GameObject after the base close completes.
 */
using UnityEngine;

public class RewardConfirmationPopup : ConfirmationPopup {

	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UISprite item_icon;
	[SerializeField]
	private UIButton ok_button;

	public void Open(string title_message, string item_name)
	{
		OpenSetting(title_message, item_name);
		ok_button.isEnabled = true;
		Open();
	}

	public void OnOkButton()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		ok_button.isEnabled = false;
		Close();
	}

	protected void OpenSetting(string title_message, string item_sprite_name)
	{
		title.text = title_message;
		item_icon.spriteName = item_sprite_name;
	}

	protected override void CloseComplete()
	{
		base.CloseComplete();
		gameObject.SetActive(false);
	}
}
