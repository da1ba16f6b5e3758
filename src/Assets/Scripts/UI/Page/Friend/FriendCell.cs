using UnityEngine;
using System.Collections.Generic;
using System;

public class FriendCell : BaseItem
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
	private const int EQUAL_USER_ID		    = 9;	// 自分のフレンド申請

	[SerializeField] private UISprite char_icon;
	[SerializeField] private UILabel char_name;
	[SerializeField] private UILabel player_name;
	[SerializeField] private UILabel author;
	[SerializeField] private UILabel player_lv;
	[SerializeField] private UILabel last_login;
	[SerializeField] private UILabel introduction;
	[SerializeField] private UIButton cell_button;
	[SerializeField] private UIButton ok_button;
	[SerializeField] private UIButton cancel_button;
	[SerializeField] private UILabel cancel_button_label;
	[SerializeField] private UILabel ok_button_label;
	[SerializeField] private GameObject new_flg;

	private FriendListData data;

	private readonly string friend_release_text = "フレンド解除";
	private readonly string send_release_text = "申請解除";
	private readonly string receive_release_text = "申請拒否";
	private readonly string receive_ok_text = "申請受理";

    public FriendMainCtrl main_ctrl;

	private CommonPopUpWindow popup_windo;

	public override int GetHeight() 
	{
		return 260;
	}

	public override int GetWidth() 
	{
		return 850;
	}

	public override void ShowItem(object in_item)
	{
        if (!(in_item is FriendListData))
        {
            Debug.LogError("data is not DummyFriendRespons: " + in_item.GetType());
            return;
        }
        popup_windo = GameSystem.instance.common_popup_window;

        data = in_item as FriendListData;
		player_name.text = data.data.userName;

		string user_title = string.Empty;
		MasterUserTitleData master_user_title = GameSystem.instance.master_data_service.masterUserTitle[data.data.userNickName];

		if (master_user_title != null) 
		{
			user_title = master_user_title.userTitleBody;
		} 
		else 
		{
			user_title = "二つ名";
		}
		author.text = "《" + user_title + "》";

		player_lv.text = data.data.userLv.ToString();

		switch (data.type)
		{
		case FriendMainCtrl.FriendType.Friend:
			DateTime now = DateTime.Now;
			DateTime t1 = DateTime.Parse(data.data.loginTime);
			TimeSpan diff = now - t1;
			if (diff.Days != 0)
			{
				last_login.text = string.Format("{0}日前", diff.Days);
			}
			else if (diff.Hours != 0)
			{
				last_login.text = string.Format("{0}時間前", diff.Hours);
			}
			else
			{
				last_login.text = string.Format("{0}分前", Mathf.Clamp(diff.Minutes, 1, 60));
			}
			break;
		case FriendMainCtrl.FriendType.Send:
		case FriendMainCtrl.FriendType.Receive:
			last_login.text = DateTimeString();
			break;
		}

		introduction.text = data.data.userProfile;
		string name = string.Format("party_icon_chr_{0}", (data.data.charaId - 1).ToString("D2"));
		UIAtlas atlas = GameSystem.instance.common_icon.party_icon_chara[name];
		if (null != atlas)
		{
			this.char_icon.atlas = atlas;
			this.char_icon.spriteName = name;
		}

		MasterCharacterData chara_data = GameSystem.instance.master_data_service.masterCharacters[data.data.charaId];
		if (chara_data != null)
		{
			char_name.text = chara_data.characterFirstName;
		}
		else
		{
			char_name.text = string.Empty;
		}

		new_flg.SetActive(data.data.viewFlag.ToString() == "0");

		// ボタン有効化
		AllButtonEnabled(true);

		if (data.type == FriendMainCtrl.FriendType.Friend)
		{
			ok_button.gameObject.SetActive(false);
			cancel_button_label.text = friend_release_text;
		}
		else if (data.type == FriendMainCtrl.FriendType.Send)
		{
			ok_button.gameObject.SetActive(false);
			cancel_button_label.text = send_release_text;
		}
		else if (data.type == FriendMainCtrl.FriendType.Receive)
		{
			ok_button.gameObject.SetActive(true);
			cancel_button_label.text = receive_release_text;
			ok_button_label.text = receive_ok_text;
		}
	}

	public void OnCancelClick()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");

		// ボタン無効化
		AllButtonEnabled(false);

		var ok = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, CancelAction));
		ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.Cancel, () =>
			{
				main_ctrl.SetBackKey();
				AllButtonEnabled(true);
			}));

		string popup_text = string.Empty;

		switch (data.type)
		{
		case FriendMainCtrl.FriendType.Friend:
			popup_text = string.Format("「{0}」とのフレンドを解除しますか？", data.data.userName);
			break;
		case FriendMainCtrl.FriendType.Send:
			popup_text = string.Format("「{0}」へのフレンド申請を解除しますか？", data.data.userName);
			break;
		case FriendMainCtrl.FriendType.Receive:
			popup_text = string.Format("「{0}」からのフレンド申請を断りますか？", data.data.userName);
			break;
		}

		popup_windo.Open(popup_text, ok , true);

	}

	public void OnOkClick()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");

		// ボタン無効化
		AllButtonEnabled(false);

		var api = new WebClient.API.friendReceiptAPI();
		api.failure_handler = ErrorAction;
		api.success_handler = success =>
		{
			var popup_mes = FriendOperationCheck(success.userData);

			if (string.IsNullOrEmpty(popup_mes))
			{
				popup_mes = string.Format("「{0}」とフレンドになりました。", data.data.userName);
			}

			var ok = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
			ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
					{
						main_ctrl.SetBackKey();
						main_ctrl.ReloadFriendList();
					}));

			popup_windo.Open(popup_mes, ok, true);
		};
		api.Request(data.data.friendId.ToString());
	}

	public void OnCellClick()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");

		// ボタン無効化
		AllButtonEnabled(false);

		var setting = new UserProfileSetting(SceneName.Friend, data.data.friendId, (int)data.type);
		GameSystem.instance.scene_manager.NextScene(SceneName.UserProfile, null, setting);
	}

	private string DateTimeString()
	{
		if (string.IsNullOrEmpty(data.data.deleteTime))
		{
			return string.Empty;
		}

		DateTime t1 = DateTime.Parse(data.data.deleteTime.ToString());
		if (t1.Hour != 0)
		{
			return string.Format("{0}時間以内", t1.Hour);
		}
		else
		{
			return string.Format("{0}分以内", Mathf.Clamp(t1.Minute, 1, 60));
		}
	}

	/// 失敗
	private void ErrorAction(WebClient.API.ErrorClass error)
	{
		var ok = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>  
				{ 
					main_ctrl.SetBackKey();
					main_ctrl.ReloadFriendList();
				}));
		
		popup_windo.Open(error.message, ok, true);
	}

	private void AllButtonEnabled(bool isEnabled)
	{
		cell_button.isEnabled = isEnabled;
		ok_button.isEnabled = isEnabled;
		cancel_button.isEnabled = isEnabled;

	}

	private void CancelAction()
	{
		switch (data.type)
		{
		case FriendMainCtrl.FriendType.Friend:
			//フレンド解除API
			var api = new WebClient.API.friendDeleteAPI();
			api.failure_handler = ErrorAction;
			api.success_handler = success =>
			{
				var popup_mes = FriendOperationCheck(success.userData);
				
				if (string.IsNullOrEmpty(popup_mes))
				{
					popup_mes = string.Format("「{0}」とのフレンドを解除しました。", data.data.userName);
				}
				
				var ok = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>  
						{
							main_ctrl.SetBackKey();
							main_ctrl.ReloadFriendList();
						}));
				
				popup_windo.Open(popup_mes, ok, true);
			};
			api.Request(data.data.friendId.ToString());
			break;
		case FriendMainCtrl.FriendType.Send:
			//フレンド申請解除API
			var api_send = new WebClient.API.friendRequitedsAPI();
			api_send.failure_handler = ErrorAction;
			api_send.success_handler = success =>
			{
				var popup_mes = FriendOperationCheck(success.userData);
				
				if (string.IsNullOrEmpty(popup_mes))
				{
					popup_mes = string.Format("「{0}」へのフレンド申請を解除しました。", data.data.userName);
				}
				
				var ok = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>  
						{
							main_ctrl.SetBackKey();
							main_ctrl.ReloadFriendList();
						}));
				
				popup_windo.Open(popup_mes, ok, true);
			};
			api_send.Request(data.data.friendId.ToString());
			break;
		case FriendMainCtrl.FriendType.Receive:
			//フレンド申請拒否API
			var api_recive = new WebClient.API.friendUnrequitedsAPI();
			api_recive.failure_handler = ErrorAction;
			api_recive.success_handler = success =>
			{
				var popup_mes = FriendOperationCheck(success.userData);
				
				if (string.IsNullOrEmpty(popup_mes))
				{
					popup_mes = string.Format("「{0}」からのフレンド申請を断りました。", data.data.userName);
				}
				
				var ok = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
				ok.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>  
						{
							main_ctrl.SetBackKey();
							main_ctrl.ReloadFriendList();
						}));
				
				popup_windo.Open(popup_mes, ok, true);
			};
			api_recive.Request(data.data.friendId.ToString());
			break;
		}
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
			return "フレンド申請が取り消されていります。";
		default:
			return string.Empty;
		}
	}
}
