/*
 * Keeps three labels in sync with the user parameters' Manadite, rare Manadite and event counts.
 * It subscribes in OnEnable and unsubscribes in OnDisable, so it only listens while active.
 */
using UnityEngine;

public class ManaditeController : MonoBehaviour
{
	#region SerializeField

	// マナディア現在値
	[SerializeField] UILabel manadite_text_;

	// レアマナディア現在値
	[SerializeField] UILabel rare_manadite_num_text_;

	// イベントポイント現在値
	[SerializeField] UILabel event_num_text;
	#endregion SerializeField

	#region initialize
	void OnEnable(){
		// プレイヤー情報取得
		GameSystem.instance.user_parameter_.ManaditeUpdateEvent += _updateManaditeText;
		GameSystem.instance.user_parameter_.RareManaditeUpdateEvent += _updateRareManaditeText;
		GameSystem.instance.user_parameter_.EventUpdateEvent += _updateEventText;
	}
	void OnDisable(){
		// プレイヤー情報取得
		GameSystem.instance.user_parameter_.ManaditeUpdateEvent -= _updateManaditeText;
		GameSystem.instance.user_parameter_.RareManaditeUpdateEvent -= _updateRareManaditeText;
		GameSystem.instance.user_parameter_.EventUpdateEvent -= _updateEventText;
	}
	#endregion initialize

	#region private method
	// マナディア
	private void _updateManaditeText(int in_current)
	{
		// "#,0" adds group separators and no decimals. In a comma-grouping culture, 1234567 shows
		// as 1,234,567 and 0 shows as 0.
		manadite_text_.text = in_current.ToString ("#,0");
	}

	// レアマナディア
	private void _updateRareManaditeText(int in_current)
	{
		rare_manadite_num_text_.text = in_current.ToString ("#,0");
	}

	// イベントポイント
	private void _updateEventText(int in_current)
	{
		event_num_text.text = in_current.ToString ("#,0");
	}
	#endregion private method
}
