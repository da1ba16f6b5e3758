/*
 * Creates one ShopRMCell per shop entry under the grid, keeps the list in shopData, repositions
 * the grid and sets bar_ alpha to zero.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// キラストーン（リアルマネー）商品のウィンドウ
/// </summary>
public class ShopRMWindow : ShopBase<ShopRMCell, ShopData.Shop_ReaManadite_Data>
{
	public override void CreateItem(List<ShopData.Shop_ReaManadite_Data> shopLists, Action<ShopRMCell, ShopData.Shop_ReaManadite_Data> on_click)
	{
		shopData = shopLists;

		for (int i = 0; i < shopData.Count; ++i)
		{
			var sc = ParentSet(grid_, cell_);
			sc.GetComponent<ShopRMCell>().SetData(shopData[i], on_click);
		}

		grid_.Reposition();
		bar_.alpha = 0;
	}
}
