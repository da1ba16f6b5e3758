/*
 * Creates one possession cell per shop entry under the grid and gives each cell its data and the
 * shared click callback. It then repositions the grid and sets bar_ alpha to zero.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 所持枠拡張のウィンドウ
/// </summary>
public class ShopPossessionWindow : ShopBase<ShopPossessionCell, ShopData.Shop_Possession_Data>
{
	public override void CreateItem(List<ShopData.Shop_Possession_Data> shopLists, Action<ShopPossessionCell, ShopData.Shop_Possession_Data> on_click)
	{
		shopData = shopLists;

		for (int i = 0; i < shopData.Count; ++i)
		{
			var sc = ParentSet(grid_, cell_);
			sc.GetComponent<ShopPossessionCell>().SetData(shopData[i], on_click);
		}

		grid_.Reposition();
		bar_.alpha = 0;
	}
}
