/*
 * One information banner in the list. setInformationData stores the record and id, shows the
 * unread icon for new records, loads the banner and category sprites from the atlas for the banner
 * name, and shows the text label only for the simple banner. The manager calls setUnread when the
 * banner becomes centered, and is_read then reports it as read.
 */
using UnityEngine;

namespace Information
{
	public class InformationBannerItem : MonoBehaviour
	{
		#region SerializeField
		// バナー
		[SerializeField]
		UISprite banner_;

		// バナー種別
		[SerializeField]
		private UISprite info_category_;

		// 未読アイコン
		[SerializeField]
		private GameObject unread_icon_;

		[SerializeField]
		private UILabel label_;
		#endregion

		#region public val
		/// <summary>
		/// The record set by setInformationData. The manager reads infoId and webUrl from it.
		/// </summary>
		private WebClient.Struct.InformationData info_data_;
		public WebClient.Struct.InformationData info_data{
			get{ return info_data_; }
		}

		private int banner_id_;
		public int banner_id{
			get{ return banner_id_; }
		}

		/// <summary>
		/// Set to true only by setUnread, and only for records whose newFlg is 1. It is never reset
		/// to false here.
		/// </summary>
		private bool is_new_read_;
		public bool is_read{
			get{ return is_new_read_; }
		}

		[SerializeField]
		private UIEventTrigger trigger_;
		public UIEventTrigger trigger{
			get{ return trigger_; }
		}
		#endregion

		public void setTag(string in_title)
		{
			label_.text = in_title;
		}

		public void setUnread(bool in_enabled)
		{
			// Toggles the icon as asked. The read flag below does not depend on in_enabled.
			unread_icon_.SetActive( in_enabled );
			if(info_data_.newFlg == 1 && unread_icon_ != null) 
			{
				is_new_read_ = true;
			}
		}

		#region public method
		public void setInformationData(int in_id, WebClient.Struct.InformationData in_data)
		{
			banner_id_ = in_id;
			info_data_ = in_data;

			// newFlg 1 marks an unread record, so its unread icon is turned on.
			if(info_data_.newFlg == 1 && unread_icon_ != null) 
			{ 
				unread_icon_.SetActive(true);
			}

			UIAtlas atlas = GameSystem.instance.common_icon.GetBanner(info_data_.banner);
			// If the atlas lookup returns null, neither sprite is assigned and both keep their
			// prefab state.
			if(null != atlas)
			{
				// サムネイル
				banner_.atlas = atlas;
				banner_.spriteName = info_data_.banner;
				banner_.MakePixelPerfect();

				// 情報種別
				info_category_.atlas = atlas;

				// An empty name means the info type is outside 1 to 5. In that case the category
				// icon is hidden instead of being given an empty sprite.
				if(string.IsNullOrEmpty(InformationCategorySpriteNameDataBase.getSpriteName(info_data_.infoType)) != true)
				{
					info_category_.spriteName = InformationCategorySpriteNameDataBase.getSpriteName(info_data_.infoType);
				}
				else
				{
					info_category_.gameObject.SetActive(false);
				}

				info_category_.MakePixelPerfect();
			}

			// 簡易バナー系
			string simple_banner_name = "banner_simple";
			// The label is shown only when the banner name exactly equals banner_simple, and
			// hidden for every other banner.
			if(info_data_.banner.Equals(simple_banner_name) != true){
				label_.gameObject.SetActive(false);
			}else{
				label_.gameObject.SetActive(true);
			}
		}
		#endregion
	}
}
