/*
 * Fills one user-entry button from a user record and calls back with that record when clicked.
 * Init must run first: until it sets a callback, a click does nothing, not even the sound.
 */
using UnityEngine;
using System;
using WebClient.API;

namespace Title
{
	/// <summary>
	/// ユーザー選択ボタン
	/// </summary>
	public class UserSelectButton : MonoBehaviour
	{
		private const string kLevelText = "Lv.{0}";
		private const string kLoginText = "最終プレイ {0}";
		
		[SerializeField] UIButton button_;
		
		[SerializeField] UILabel name_;
		[SerializeField] UILabel level_;
		[SerializeField] UILabel login_;
		
		loginCheckRespons.UserData user_data_;
		System.Action<loginCheckRespons.UserData> on_click_;
		private EventDelegate event_;
		
		public void Init(loginCheckRespons.UserData user_data, System.Action<loginCheckRespons.UserData> on_click){
			user_data_ = user_data;
			on_click_ = on_click;
			this.name_.text = user_data.userName;
			// For example, a userLevel of 12 is shown as Lv.12.
			this.level_.text = string.Format(kLevelText, user_data.userLevel);
			this.login_.text = string.Format(kLoginText, user_data_.modifyDatetime);
		}

		 private void Awake()
		{
			// Built once, so OnDisable removes the same delegate that OnEnable added.
			event_ = new EventDelegate( OnClickButton );
		}
		
		void OnClickButton()
		{
			if(null != on_click_)
			{
				GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
				on_click_(user_data_);
			}
		}
		
		void OnEnable()
		{
			button_.onClick.Add(event_);
		}

		void OnDisable()
		{
			button_.onClick.Remove(event_);
		}
	}
}
