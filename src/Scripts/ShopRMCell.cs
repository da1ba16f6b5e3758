/*
 * Shows one item's count, price and description, and adds a button handler that plays the select
 * sound and then passes this cell and its data to the callback.
 */
using UnityEngine;

/// <summary>
/// キラストーン（リアルマネー）商品のセル
/// </summary>
public class ShopRMCell : ShopCell<ShopRMCell, ShopData.Shop_ReaManadite_Data>
{
	[SerializeField]
	UILabel count_text_ = null;

	[SerializeField]
	UILabel price_text_ = null;

	[SerializeField]
	UILabel description_text_ = null;

	public override void SetData(ShopData.Shop_ReaManadite_Data in_data, System.Action<ShopRMCell, ShopData.Shop_ReaManadite_Data> callback)
	{
		count_text_.text = "キラストーン×" + in_data.count;
		price_text_.text = "¥" + in_data.price;
		description_text_.text = in_data.description;

		//クリックされたらコールバック
		var eventDg = new EventDelegate(() => {

			GameSystem.instance.cri_manager.PlaySE("common_se", "select");

			// With a null callback, a tap still plays the sound but does nothing else.
			if (callback != null) {
				callback(this, in_data);
			}
		});
		button_.onClick.Add(eventDg);
	}
}
