/*
 * Shows the profile screen for the player or for another user, and returns to the calling scene on
 * back. Initialize must run first: it stores the setting that OnBackButton later reads for the
 * return scene and parameter. It also routes the Android back key to OnBackButton.
 */
using UnityEngine;
using WebClient.API;

/// <summary>
/// プロフィール画面のメイン。自分か他人かで表示を分け、戻るで呼び出し元へ戻る
/// </summary>
public class UserProfileMainCtrl : MonoBehaviour
{
	[SerializeField]
	private ProfileViewAreaCtrl view_area_;

	private UserProfileSetting setting_;

	public void Initialize<T>( UserProfileSetting in_setting, T in_response )
	{
		setting_ = in_setting;
		if( in_response is usersProfilesRespons )
		{
			view_area_.MyViewSetting( in_response as usersProfilesRespons, SetBackKey );
		}
		else
		{
			view_area_.OtherViewSetting( in_response as othersProfilesRespons, setting_.friend_type, SetBackKey );
		}
		SetBackKey();
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnBackButton()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE( "common_se", "cancel" );
		view_area_.AllButtonEnabled( false );
		GameSystem.instance.scene_manager.NextScene( setting_.scene_name, null, setting_.return_param );
	}

	private void SetBackKey()
	{
		GameSystem.instance.android_backkey.SetEvent( OnBackButton );
	}
}
