/*
 * Builds the item list. For each entry whose master item is found by its itemId_itemType key, it
 * creates one cell under grid_ and binds on_click; entries that return null are logged and
 * skipped. It then lays out the grid and sets bar_'s alpha to zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopItemWindow : ShopBase<ShopItemCell, ShopData.Shop_Item_Data>
{
    public override void CreateItem(List<ShopData.Shop_Item_Data> shopLists, Action<ShopItemCell, ShopData.Shop_Item_Data> on_click)
    {
        shopData = shopLists;

        for (int i = 0; i < shopData.Count; ++i)
        {
            ShopData.Shop_Item_Data sid = shopData[i];

            //IDをキーにして、マスターデータからアイテムデータを取得する
            string key = sid.itemId + "_" + sid.itemType;

            var masterItemData = GameSystem.instance.master_data_service.masterItems[key];

            if (null == masterItemData)
            {
                Debug.Log(key+ " 存在しません");
                continue;
            }
            var sc = ParentSet(grid_, cell_);
            var snc = sc.GetComponent<ShopItemCell>();
            snc.SetData(sid, on_click);
        }

        grid_.Reposition();
        bar_.alpha = 0;
    }
}
