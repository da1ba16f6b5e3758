/*
 * Removes every gift cell whose id matches no giftId in the given items, walking backwards so
 * RemoveAt does not shift indices still to be visited.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

public partial class GiftManager
{
	/// <summary>
	/// 受け取って一覧から無くなったプレゼントのセルを消す
	/// </summary>
	/// <param name="items">所持プレゼントデータ</param>
	private void DestroyCellObject(List<GiftItem> items)
	{
		for (int i = giftItemCells.Count - 1; i >= 0; i--)
		{
			if (items.Find(x => x.giftId == giftItemCells[i].id) == null)
			{
				DestroyImmediate(giftItemCells[i].gameObject);
				giftItemCells.RemoveAt(i);
			}
		}
	}
}
