/*
 * Runs the exchange screen's UI: it wires the back button, shows the top and left menus, and fills
 * one item window with normal or rare market items. Each list gets a private click wrapper. The
 * wrapper records which exchange type was clicked, then forwards the click to the caller's
 * handler. That recorded type decides whether GetCurrentPoint and SetCurrentPoint use the normal
 * or the rare point of the material point window. Until an item is clicked the type stays NONE,
 * and those point methods handle NONE like NORMAL.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace Exchange
{
	public class ExchangeManager : MonoBehaviour
	{
		public enum EXCHANGE_TYPE
		{
			NONE = -1,
			NORMAL = 0,
			RARE = 1,
		}

		[SerializeField]
		private UIButton back_button_;
		[SerializeField]
		private MenuUIBase topUI;
		[SerializeField]
		private MenuUIBase leftUI;
		[SerializeField]
		private GameObject popupPrefab;
		[SerializeField]
		private ExchangeItemWindow normal_window_;
		[SerializeField]
		private ShopPopup shop_popup_;
		[SerializeField]
		private GameObject alpha_mask_;
		[SerializeField]
		private UISprite back_button_sprite_;
		[SerializeField]
		private MaterialPointWindow material_point_window_;
		[SerializeField]
		private MarketListDummyData market_list_dummy_data_;

		private GameObject popup;

		/// <summary>
		/// These hold the caller's handlers from SetNormalItemList and SetRareItemList. The click
		/// wrappers skip the call while a handler is null.
		/// </summary>
		private System.Action<ExchangeItemCell, WebClient.API.marketListRespons.MarketItem> normal_click_ = null;
		private System.Action<ExchangeItemCell, WebClient.API.marketListRespons.MarketItem> rare_click_ = null;

		/// <summary>
		/// Only the click wrappers change this, so it stays NONE until the first item click.
		/// </summary>
		private EXCHANGE_TYPE current_exchange_type_ = EXCHANGE_TYPE.NONE;

		public GameObject mask { get { return alpha_mask_; } }

		public MaterialPointWindow material_point_window { get { return material_point_window_; } }

		public EXCHANGE_TYPE current_exchange_type { get { return current_exchange_type_; } }

		public MarketListDummyData market_list_dummy_data { get { return market_list_dummy_data_; } }

		public UIAtlasListData treasure_chest_atlas { get; set; }

		public UIAtlasListData trade_material_atlas { get; set; }

		/// <summary>
		/// The Android back key state is reset before the popup opens. The callback receives the
		/// popup's bool result.
		/// </summary>
		public void OpenShopPopup(string text, bool is_select, System.Action<bool> callback)
		{
			GameSystem.instance.android_backkey.Reset();
			shop_popup_.Open(text, is_select, callback);
		}

		public void SetAlphaMask(bool is_active)
		{
			alpha_mask_.SetActive(is_active);
		}

		/// <summary>
		/// The sprite and the button's normal sprite are both swapped to the back graphic only when
		/// the previous scene is not HomeMenu. The click handler is bound to PushBack in every
		/// case.
		/// </summary>
		public void ButtonChange()
		{
			// HomeMenu画面から来てるかどうか
			if ( GameSystem.instance.scene_manager.previous != SceneName.HomeMenu )
			{
				back_button_sprite_.spriteName = "common_button_back";
				back_button_sprite_.GetComponent<UIButton>().normalSprite = "common_button_back";
			}
			EventDelegate.Set(back_button_.onClick, PushBack);
		}

		public void ShowUI()
		{
			topUI.showUI(null);
			leftUI.showUI(null);
		}

		public bool IsCreatedList()
		{
			return normal_window_.is_created;
		}

		/// <summary>
		/// The window gets OnClickNormalItem rather than the caller's handler, so each click marks
		/// the type NORMAL before forwarding. The atlas is assigned before the window is activated
		/// and rebuilt.
		/// </summary>
		public void SetNormalItemList(List<WebClient.API.marketListRespons.MarketItem> data, System.Action<ExchangeItemCell, WebClient.API.marketListRespons.MarketItem> item_click)
		{
			normal_click_ = item_click;

			normal_window_.trade_material_atlas = trade_material_atlas;
			normal_window_.SetActive(true);
			normal_window_.RecreateItem(data,OnClickNormalItem);
		}

		/// <summary>
		/// Rare items are built in the same window with CreateItem rather than RecreateItem. When
		/// is_created_list is true, the saved scroll position is restored after building.
		/// </summary>
		public void SetRareItemList(List<WebClient.API.marketListRespons.MarketItem> data, System.Action<ExchangeItemCell, WebClient.API.marketListRespons.MarketItem> item_click, bool is_created_list)
		{
			rare_click_ = item_click;
			normal_window_.CreateItem(data, OnClickRareItem);

			if (is_created_list)
			{
				normal_window_.LoadScrollPosition();
			}
		}

		/// <summary>
		/// For example, after a rare item click this returns rare_point. Under NORMAL or NONE it
		/// returns normal_point.
		/// </summary>
		public int GetCurrentPoint()
		{
			bool is_rare = current_exchange_type_ == EXCHANGE_TYPE.RARE;
			int point = material_point_window_.normal_point;
			if (is_rare )
			{
				point = material_point_window_.rare_point;
			}
			return point;
		}

		/// <summary>
		/// This writes the same slot GetCurrentPoint reads. A value read, changed and written back
		/// therefore stays on one type, as long as no other item is clicked in between.
		/// </summary>
		public void SetCurrentPoint(int point)
		{
			bool is_rare = current_exchange_type_ == EXCHANGE_TYPE.RARE;
			if ( !is_rare )
			{
				material_point_window_.SetNormalPoint(point);
			}
			else
			{
				material_point_window_.SetRarePoint(point);
			}
		}

		private void OnClickNormalItem(ExchangeItemCell cell, WebClient.API.marketListRespons.MarketItem data)
		{
			Debug.Log("OnClickNormalItem");
			current_exchange_type_ = EXCHANGE_TYPE.NORMAL;
			if (normal_click_ != null)
			{
				normal_click_(cell, data);
			}
		}

		private void OnClickRareItem(ExchangeItemCell cell, WebClient.API.marketListRespons.MarketItem data)
		{
			Debug.Log("OnClickRareItem");
			current_exchange_type_ = EXCHANGE_TYPE.RARE;
			if (rare_click_ != null)
			{
				rare_click_(cell, data);
			}
		}

		private void CreatePopup(int ID)
		{
			if (popup != null )
			{
				return;
			}
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
			LegalPopup p = GameObject.Instantiate(popupPrefab).GetComponent<LegalPopup>();
			p.transform.SetParent(this.transform);
			p.transform.localPosition = Vector3.one;
			p.transform.localScale = Vector3.one;
			popup = p.gameObject;
			p.SetLegal(ID, PopupClear);
		}

		/// <summary>
		/// Input and the back button are disabled first, so a second press can't start another
		/// transition. BGM is stopped only when returning to HomeMenu or Adventure, and then the
		/// scene returns to the previous one.
		/// </summary>
		public void PushBack()
		{
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.input_service.isInputEnable = false;
			back_button_.enabled = false;
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
			if ( GameSystem.instance.scene_manager.previous == SceneName.HomeMenu || GameSystem.instance.scene_manager.previous == SceneName.Adventure )
			{
				GameSystem.instance.cri_manager.StopBGM(500);
			}
			GameSystem.instance.scene_manager.PopOrNextScene(GameSystem.instance.scene_manager.previous, null);
		}


		private void PopupClear()
		{
			GameSystem.instance.android_backkey.SetEvent(PushBack);
			popup = null;
			return;
		}
	}
}
