using UnityEngine;
using System.Collections.Generic;
using System;

public class FriendIdSearchCtrl : MonoBehaviour
{
	private const int FRIEND_SUCCESS		= 0;	// 新規フレンド
	private const int EXIST_FRIEND			= 1;	// フレンド済み
	private const int NOT_FRIEND_USER		= 2;	// そもそもユーザーがいない
	private const int MY_FRIEND_MAX			= 3;	// 自分のフレンド数が最大
	private const int YOU_FRIEND_MAX		= 4;	// 相手のフレンド数が最大
	private const int EXIST_FRIEND_REQEST	= 5;	// 既に申請依頼
	private const int EXIST_FRIEND_SEND		= 6;	// 既に申請送っている
	private const int NOT_EXIST_USER		= 7;	// 指定のユーザーがいない
	private const int NOT_REQUEST			= 8;	// 申請依頼が取り消されている
	private const int EQUAL_USER_ID			= 9;	// 自分のフレンド申請

	private Action<bool> on_end;
	[SerializeField] private LeanTweenScale scale;
	[SerializeField] private GameObject root;
	[SerializeField] private GameObject arpha;
	[SerializeField] private UIInput input;
	[SerializeField] private UIButton button;
	[SerializeField] private UIButton close_button;
	
	private bool is_reload;

	public void OnOpen(Action<bool> on_end)
	{
		this.is_reload = false;

		this.on_end = on_end;
		arpha.SetActive(true);
		root.SetActive(true);
		Initialize();
		scale.play(() => {});
	}

	public void OnClose()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
		GameSystem.instance.android_backkey.Reset();

		if (on_end != null)
		{
			on_end(is_reload);
		}
		ButtonEnabled(false);
		scale.reversePlay(() =>
		                  {
			arpha.SetActive(false);
			root.SetActive(false);
		});
	}

	public void OnSearchButton()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		ButtonEnabled(false);

		var search_text = input.value;

		var error = IdErrorCheck(search_text);

		if (!string.IsNullOrEmpty(error))
		{
			var api_error = new WebClient.API.ErrorClass(0, error);
			Error(api_error);
			return;
		}

		var api = new WebClient.API.friendSearchIdAPI();
		api.failure_handler = Error;
		api.success_handler = success =>
		{
			var popup_mes = FriendOperationCheck(success.status);

			if (string.IsNullOrEmpty(popup_mes))
			{
				popup_mes = string.Format("{0}さんに申請を送りますか？\nLv: {1}", success.userData.userName, 
			                                  success.userData.userLevel);

				var ok = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
				       {
					FriendRequest(success.userData.userId);
				}));
				
				ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, () =>
				       { 
							ButtonEnabled(true);
							GameSystem.instance.android_backkey.SetEvent(OnClose);
				}));
				
				GameSystem.instance.common_popup_window.Open(popup_mes, ok, true);
			}
			else 
			{
				var ok = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>  
						{ 
							ButtonEnabled(true);
							GameSystem.instance.android_backkey.SetEvent(OnClose);
						}));
				
				GameSystem.instance.common_popup_window.Open(popup_mes, ok, true);
			}

		};
		api.Request(search_text);
	}
	/// <summary>
	/// エラー
	/// </summary>
	private void Error(WebClient.API.ErrorClass error)
	{
		GameSystem.instance.error_window.Open(error, false, true, (bool success) =>
					{
			ButtonEnabled(true);
			GameSystem.instance.android_backkey.SetEvent(OnClose);
		});
	}
	/// <summary>
	/// ID文字チェック
	/// </summary>
	private string IdErrorCheck(string id_text)
	{
		if (string.IsNullOrEmpty(id_text))
		{
			return "IDを入力してください。";
		}

		if(id_text == GameSystem.instance.user_parameter_.user_data_.userId.ToString())
		{
			return "自分には申請を送れません。";
		}

		return string.Empty;

	}
	/// <summary>
	/// フレンド申請API
	/// </summary>
	private void FriendRequest(int user_id)
	{
		var api = new WebClient.API.friendRequestAPI();
		api.failure_handler = Error;
		api.success_handler = success =>
		{
			var popup_mes = FriendOperationCheck(success.userData);

			if (string.IsNullOrEmpty(popup_mes))
			{
				popup_mes = "フレンド申請を送りました。";
			}
			
			var ok = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>  
					{ 
						is_reload = true;
						OnClose();
					}));
			
			GameSystem.instance.common_popup_window.Open(popup_mes, ok, true);
		};
		api.Request(user_id.ToString());
	}

	private void Initialize()
	{
		input.value = string.Empty;
		ButtonEnabled(true);
		GameSystem.instance.android_backkey.SetEvent(OnClose);
	}

	private void ButtonEnabled(bool isEnabled)
	{
		button.isEnabled = isEnabled;
		close_button.isEnabled = isEnabled;
	}

	private string FriendOperationCheck(int success_code)
	{
		switch(success_code)
		{
		case EXIST_FRIEND:
			return "すでにフレンドになっています。";
		case MY_FRIEND_MAX:
			return "フレンド数が最大です。";
		case YOU_FRIEND_MAX:
			return "相手のフレンド数が最大です。";
		case EXIST_FRIEND_SEND:
			return "相手から申請が届いているか、既に申請済みの為\nフレンド申請を送ることができません。";
		case NOT_EXIST_USER:
			return "指定のユーザーが居ません。";
		case EQUAL_USER_ID:
			return "自分には申請を送れません。";
		case NOT_REQUEST:
			return "フレンド申請が取り消されています。";
		default:
			return string.Empty;
		}
	}
}
