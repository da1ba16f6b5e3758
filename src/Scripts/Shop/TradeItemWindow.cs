/*
 * Builds the trade list: CreateItem keeps the given list, spawns and fills one cell per item under
 * the grid, then lays out the grid and hides the bar.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Trade
{
	public class TradeItemWindow : ShopBase<TradeItemCell,TradeAPIData.MarketItem>
	{
		public UIAtlasListData trade_material_atlas
		{
			get;
			set;
		}


		public override void CreateItem(List<TradeAPIData.MarketItem> shopLists, Action<TradeItemCell, TradeAPIData.MarketItem> on_click)
		{
			shopData = shopLists;
			
			for (int i = 0; i < shopData.Count; i++)
			{
				TradeAPIData.MarketItem item = shopData[i];
				GameObject cell = ParentSet( grid_, cell_ );
				TradeItemCell cell_ctrl = cell.GetComponent<TradeItemCell>();
				cell_ctrl.SetData( item, on_click );
				// Needs trade_material_atlas assigned beforehand, and SetData must have run on
				// this cell first.
				cell_ctrl.SetBaseIconSprite( trade_material_atlas );
			}
			grid_.Reposition();
			bar_.alpha = 0f;
		}
	}

}
