/*
 * Shows one tappable banner cell. setEventData stores the index, data and callback that
 * EventBannerListControl passes in. It lights the cell for pickup banners, applies the banner
 * sprite from the shared icon atlas, and adds either a quest badge copy or a new-icon copy under
 * icon_root_. When the sprite name is the sample placeholder, it writes a text label chosen by
 * banner type. pushItem returns the stored data to the callback, and OnDestroy destroys the
 * instantiated copies.
 */
using System;
using UnityEngine;

// イベントとガチャバナーで使用するアイテム
namespace HomeMenu
{
	public class EventBannerItem : MonoBehaviour
	{
		[SerializeField]
		private UISprite sprite_ = null;
		[SerializeField]
		private UILabel label_ = null;
		[SerializeField]
		private UIEventTrigger trigger_ = null;
		[SerializeField]
		private Transform icon_root_ = null;
		[SerializeField]
		private GameObject new_icon_ = null;
		[SerializeField]
		private Badge badge_ = null;
		[SerializeField]
		private TweenAlpha banner_light_ = null;

		private System.Action<WebClient.API.titleHomeBannerResponse.BannerData> callback_;
		private WebClient.API.titleHomeBannerResponse.BannerData banner_data_;
		private GameObject local_new_icon_;
		private Badge local_badge_;
		private int banner_id_;

		public WebClient.API.titleHomeBannerResponse.BannerData banner_data
		{
			get { return this.banner_data_; }
		}

		public UIEventTrigger trigger
		{
			get { return this.trigger_; }
		}

		public int banner_id
		{
			get { return this.banner_id_; }
		}

		// データのセット
		public void setEventData(int in_banner_id, WebClient.API.titleHomeBannerResponse.BannerData in_banner_data, System.Action<WebClient.API.titleHomeBannerResponse.BannerData> in_callback)
		{
			this.banner_id_ = in_banner_id;
			this.banner_data_ = in_banner_data;
			this.callback_ = in_callback;

			// A pickUpFlg of 1 turns the glow tween on.
			if(in_banner_data.pickUpFlg == 1)
			{
				//ピックアップ状態なら光らせる
				this.banner_light_.enabled = true;
			}
			// If no atlas is found, the sprite keeps its current look.
			UIAtlas atlas = GameSystem.instance.common_icon.GetBanner(in_banner_data.banner);
			if(null != atlas)
			{
				sprite_.atlas = atlas;
				sprite_.spriteName = in_banner_data.banner;
				sprite_.MakePixelPerfect();
			}

			// ここでlocalを追加する
			if(this._checkBadgeEnable(this.banner_data_.type))
			{
				if(this.badge_ != null)
				{
					this.local_badge_ = GameObject.Instantiate(this.badge_) as Badge;
					this.local_badge_.transform.SetParent(this.icon_root_);
					this.local_badge_.transform.localPosition = Vector3.zero;
					this.local_badge_.transform.localScale = Vector3.one;
					// The badge shows questBadgeNum from the banner data.
					this.local_badge_.setNumLabel(this.banner_data_.questBadgeNum);
				}
			}
			else if(this.banner_data_.viewFlag == 0)
			{
				// The new icon is a copy of the serialized template, parented and reset like the
				// badge.
				this.local_new_icon_ = GameObject.Instantiate(this.new_icon_) as GameObject;
				this.local_new_icon_.transform.SetParent(this.icon_root_);
				this.local_new_icon_.transform.localPosition = Vector3.zero;
				this.local_new_icon_.transform.localScale = Vector3.one;
			}

			// デバッグ用文言切り替え
			if(in_banner_data.banner.Equals("banner_sample"))
			{
				if(this.banner_data_.type == (int)EventBannerController.JumpType.GASHA)
				{
					this.label_.text = "ガシャ";
				}
				else if(this.banner_data_.type == (int)EventBannerController.JumpType.EVENT)
				{
					MasterEventData master_event_data = GameSystem.instance.master_data_service.masterEvents[this.banner_data_.paramId];
					if(master_event_data == null)
					{
						// Without an event entry the label is left unchanged.
						return;
					}
					this.label_.text = master_event_data.eventName;
				}
				else if(this.banner_data_.type == (int)EventBannerController.JumpType.LIMITED_QUEST)
				{
					this.label_.text = "限定クエスト";
				}
				else if(this.banner_data_.type == (int)EventBannerController.JumpType.FESTA)
				{
					this.label_.text = "星武祭";
				}
				else if(this.banner_data_.type == (int)EventBannerController.JumpType.SHOP)
				{
					this.label_.text = "ショップ";
				}
				else if(this.banner_data_.type == (int)EventBannerController.JumpType.INFORMATION)
				{
					this.label_.text = "お知らせ";
				}
				else if(this.banner_data_.type == (int)EventBannerController.JumpType.MAIN_QUEST)
				{
					this.label_.text = "新章";
				}
				else if(this.banner_data_.type == (int)EventBannerController.JumpType.EXCHANGE)
				{
					this.label_.text = "交換所";
				}
				else if(this.banner_data_.type == (int)EventBannerController.JumpType.DAILY_QUEST)
				{
					this.label_.text = "デイリークエスト";
				}
				else
				{
					this.label_.text = "???";
				}
			}
		}

		// 押した時
		public void pushItem()
		{
			// The callback is the one given in setEventData, so this needs setEventData to have
			// run first.
			this.callback_.Invoke(this.banner_data_);
		}

		// バッジ有効チェック
		private bool _checkBadgeEnable(int in_type)
		{
			// True only for EVENT and LIMITED_QUEST.
			return (in_type == (int)EventBannerController.JumpType.EVENT ||
				in_type == (int)EventBannerController.JumpType.LIMITED_QUEST);
		}

		private void OnDestroy()
		{
			if(this.local_new_icon_ != null)
			{
				GameObject.Destroy(this.local_new_icon_);		// Destroyしないとずっと残る
				this.local_new_icon_ = null;
			}
			if(this.local_badge_ != null)
			{
				GameObject.Destroy(this.local_badge_);		// Destroyしないとずっと残る
				this.local_badge_ = null;
			}
		}
	}
}
