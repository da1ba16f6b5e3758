/*
 * Shows quest reward popups, one reward at a time. Each Show overload turns its response record
 * into a TempData, and Popup uses it to fill the title and the item or bond labels and to create
 * an icon. The common popup window then opens with an OK handler. That handler calls Release to
 * hide the labels and destroy the icon, then either shows the next list entry or calls
 * close_callback_. The list path keeps its position in reword_counter_ and temp_reword_counter_
 * across these calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using WebClient.API;

namespace Quest {

public class QuestItemRewordPopup : MonoBehaviour {
	/// <summary>
	/// Called after the final OK press of a single popup or of a whole list; when null, nothing is
	/// called.
	/// </summary>
	public System.Action close_callback_ = null;

	/// <summary>
	/// Icon created by the latest Popup call and destroyed by Release, so each Popup needs a
	/// Release before the next one runs.
	/// </summary>
	private Common.ItemIcon icon_prefab_ = null;

	/// <summary>
	/// Length of the list given to the list overload of Show; chaining stops once
	/// temp_reword_counter_ reaches it.
	/// </summary>
	private int reword_counter_;
	/// <summary>
	/// Index of the list entry on screen, raised by one in each OK handler of the list path.
	/// </summary>
	private int temp_reword_counter_;

	/// <summary>
	/// Common shape for the different response reward types, so Popup handles all of them the same
	/// way.
	/// </summary>
	private class TempData {
		public int message_id_;
		public int item_id_;
		public int type_;
		public int cnt_;

		public TempData (int message_id, int item_id, int type, int cnt) {
			message_id_ = message_id;
			item_id_ = item_id;
			type_ = type;
			cnt_ = cnt;
		}
	}

	[SerializeField] Transform _Root = null;
	[SerializeField] UILabel _TitleLabel = null;
	[SerializeField] Common.ItemIcon _IconPrefab = null;
	[SerializeField] Transform _IconParent = null;
	[Serializable]
	class ItemGetSerialize {
		public GameObject _Root = null;
		public UILabel _ItemNameLabel = null;
		public UILabel _ItemNumLabel = null;
	}
	[SerializeField] ItemGetSerialize _ItemGetSerialize = null;

	[Serializable]
	class KizunaGetSerialize {
		public GameObject _Root = null;
		public UILabel _KizunaLabel = null;
	}
	[SerializeField] KizunaGetSerialize _KizunaGetSerialize = null;

	public void Show(questNextRespons.rewardData reword_data) {
		var temp = new TempData(reword_data.messageId, reword_data.itemId, reword_data.type, reword_data.cnt);
		RewordPopup(temp);
	}

	public void Show(List<questNextRespons.rewardData> reword_data_list) {
		reword_counter_ = reword_data_list.Count;
		RewordListPopup(reword_data_list);
	}

	/// <summary>
	/// Here itemId arrives as a string: null or empty becomes -1, and any other value goes through
	/// int.Parse, which throws on non-numeric text.
	/// </summary>
	public void Show(questGreetingRespons.Reward reword_data) {
		if (!string.IsNullOrEmpty(reword_data.itemId)) {
			var temp = new TempData(reword_data.messageId, int.Parse(reword_data.itemId), reword_data.type, reword_data.cnt);
			RewordPopup(temp);
		} else {
			var temp = new TempData(reword_data.messageId, -1, reword_data.type, reword_data.cnt);
			RewordPopup(temp);
		}
	}

	public void Show(questAdvRespons.Reward reword_data) {
		if (!string.IsNullOrEmpty(reword_data.itemId)) {
			var temp = new TempData(reword_data.messageId, int.Parse(reword_data.itemId), reword_data.type, reword_data.cnt);
			RewordPopup(temp);
		} else {
			var temp = new TempData(reword_data.messageId, -1, reword_data.type, reword_data.cnt);
			RewordPopup(temp);
		}
	}

	private void RewordPopup (TempData data) {

		Popup(data);

		// OK handler: clean up this reward's icon and labels first, then notify the caller.
		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> callback = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		callback.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, delegate() { 
			Release();
			if(close_callback_ != null) close_callback_();

		}));

		this.gameObject.SetActive(true);

		GameSystem.instance.common_popup_window.Open(_Root,callback,true);

		// Hides the enclosing UIPanel for 0.4 seconds and shows it again; the end action does
		// nothing.
		StartCoroutine(UIPanelSetIconShow(_Root, delegate() {}));
	}

	private void RewordListPopup (List<questNextRespons.rewardData> reword_data_list) {
		PopupCoroutine(reword_data_list);
	}

	private void PopupCoroutine (List<questNextRespons.rewardData> reword_data_list) {
		// Example with three entries: the index goes 0, 1, 2 as OK is pressed; after the third OK
		// it is 3, which is not below 3, so close_callback_ runs.
		var reword_Data = reword_data_list[temp_reword_counter_];

		var data = new TempData(reword_Data.messageId, reword_Data.itemId, reword_Data.type, reword_Data.cnt);
		Popup(data);

		List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> callback = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
		callback.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, delegate() {
			Release();
			temp_reword_counter_++;

			if(temp_reword_counter_ < reword_counter_){
				// The next popup opens from the OK handler, not from a loop, so each call returns
				// before its OK is pressed.
				PopupCoroutine(reword_data_list);
			} else {
				if(close_callback_ != null) close_callback_();
			}	
			
		}));

		this.gameObject.SetActive(true);

		GameSystem.instance.common_popup_window.Open(_Root,callback,true);

		StartCoroutine(UIPanelSetIconShow(_Root, delegate() {}));
	}

	private void Popup (TempData data) {
		// Title comes from the master message for message_id_; a null entry or empty text falls
		// back to the default caption.
		var message_data = GameSystem.instance.master_data_service.masterMessages[data.message_id_];
		if(message_data != null) {
			if(string.IsNullOrEmpty(message_data.message)) {
				_TitleLabel.text = string.Format("{0}", "アイテムを獲得しました。");
			} else {
				_TitleLabel.text = string.Format("{0}", message_data.message);
			}
		} else {
			_TitleLabel.text = string.Format("{0}", "アイテムを獲得しました。");
		}

		// A fresh icon per popup, placed at the origin of _IconParent with unit scale.
		icon_prefab_ = Instantiate(_IconPrefab) as Common.ItemIcon;
		icon_prefab_.transform.SetParent(_IconParent);
		icon_prefab_.transform.localPosition = Vector3.zero;
		icon_prefab_.transform.localScale = Vector3.one;

		// type_ picks the label group and the master table. EventPoint sets no icon, CharacterBond
		// uses the bond label, Weapon and Costume look up by item_id_, and the default key joins
		// id and type, e.g. item 5 of type 2 gives "5_2".
		switch(data.type_) {
			case (int)Common.ItemIcon.ItemCategory.PiecePayment:
				_ItemGetSerialize._Root.SetActive(true);
				_ItemGetSerialize._ItemNameLabel.text = string.Format("フェスコイン");
				_ItemGetSerialize._ItemNumLabel.text = string.Format("x{0}",data.cnt_);
				icon_prefab_.chanageIcon((Common.ItemIcon.ItemCategory)data.type_,data.item_id_);
				// Only this case and the default case reset _Root to the local origin.
				_Root.transform.localPosition = Vector3.zero;
				break;
			case (int)Common.ItemIcon.ItemCategory.CharacterBond:
				_KizunaGetSerialize._Root.SetActive(true);
				_KizunaGetSerialize._KizunaLabel.text = string.Format("絆 + {0}",data.cnt_);
				icon_prefab_.chanageIcon((Common.ItemIcon.ItemCategory)data.type_,data.item_id_);
				break;
			case (int)Common.ItemIcon.ItemCategory.EventPoint:
				_ItemGetSerialize._Root.SetActive(true);
				_ItemGetSerialize._ItemNameLabel.text = string.Format("イベントポイント");
				_ItemGetSerialize._ItemNumLabel.text = string.Format("x{0}",data.cnt_);
				break;
			case (int)Common.ItemIcon.ItemCategory.Weapon:
				var weapon_data = GameSystem.instance.master_data_service.masterCharacterWeapons[data.item_id_];
				_ItemGetSerialize._Root.SetActive(true);
				_ItemGetSerialize._ItemNameLabel.text = string.Format(weapon_data.weaponName);
				_ItemGetSerialize._ItemNumLabel.text = string.Format("x{0}",data.cnt_);
				icon_prefab_.chanageIcon((Common.ItemIcon.ItemCategory)data.type_,data.item_id_);
				break;
			case (int)Common.ItemIcon.ItemCategory.Costume:
				var costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes[data.item_id_];
				_ItemGetSerialize._Root.SetActive(true);
				_ItemGetSerialize._ItemNameLabel.text = string.Format(costume_data.costumeName);
				_ItemGetSerialize._ItemNumLabel.text = string.Format("x{0}",data.cnt_);
				icon_prefab_.chanageIcon((Common.ItemIcon.ItemCategory)data.type_,data.item_id_);
				break;
			default:
				var item_data = GameSystem.instance.master_data_service.masterItems[data.item_id_ + "_" +data.type_];
				_ItemGetSerialize._Root.SetActive(true);
				_ItemGetSerialize._ItemNameLabel.text = string.Format(item_data.itemName);
				_ItemGetSerialize._ItemNumLabel.text = string.Format("x{0}",data.cnt_);
				icon_prefab_.chanageIcon((Common.ItemIcon.ItemCategory)data.type_,data.item_id_);
				_Root.transform.localPosition = Vector3.zero;
				break;
		}
	}

	/// <summary>
	/// Hides both label groups whichever one was shown, so the next Popup starts with neither
	/// active.
	/// </summary>
	private void Release () {
		_KizunaGetSerialize._Root.SetActive(false);
		_ItemGetSerialize._Root.SetActive(false);
		UnityEngine.Object.Destroy(icon_prefab_.gameObject);
	}

	private IEnumerator UIPanelSetIconShow(Transform root ,System.Action end_ev) {
		// FindInParents searches upward from root's GameObject, and the found panel's whole
		// GameObject is switched off and on.
		NGUITools.FindInParents<UIPanel>(root.gameObject).gameObject.SetActive(false);
		yield return new WaitForSeconds(0.4f);
		NGUITools.FindInParents<UIPanel>(root.gameObject).gameObject.SetActive(true);

		end_ev();
	}

}

}
