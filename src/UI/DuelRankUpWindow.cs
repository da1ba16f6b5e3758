/*
 * Rank-up popup that fills in the player's current duel class and rank, routes the Android back
 * key to its OK action once opening finishes, and runs an optional callback a single time after
 * closing.
 */
using UnityEngine;

public class DuelRankUpWindow : ConfirmationPopup
{
	[SerializeField] private UISprite duel_class;
	[SerializeField] private UILabel duel_class_rank_label;
	[SerializeField] private GameObject master_message;
	[SerializeField] UIButton ok_button;
	private System.Action on_end;

	/// <summary>
	/// 開始
	/// </summary>
	public void OnOpen()
	{
        GameSystem.instance.android_backkey.Reset();
		this.gameObject.SetActive( true );
		ok_button.isEnabled = true;
		Setting();
		base.Open();
	}
	public void OnOpen(System.Action on_end) {
		this.on_end = on_end;
		OnOpen();
	}

    protected override void OpenComplete()
    {
        // The back key is bound only after the open animation completes, since OnOpen resets it
        // before opening starts.
        GameSystem.instance.android_backkey.SetEvent(OnOkButton);
    }

	protected override void CloseComplete()
	{
		base.CloseComplete();
		gameObject.SetActive( false ); 
		on_end?.Invoke();
		on_end = null;
	}
	
	public void OnOkButton()
	{
        GameSystem.instance.android_backkey.Reset();
        GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		// Disabling the button blocks a second press while the close runs.
		ok_button.isEnabled = false;
		Close();
	}
	
	private void Setting()
	{
		this.duel_class.spriteName = DuelDataManager.Instance.ClassName().ToString();
		this.duel_class_rank_label.text = DuelDataManager.Instance.NowClassRank().ToString();

		this.master_message.SetActive(DuelDataManager.Instance.ClassType() == DuelDataManager.UserClass.Master);
	}
}
