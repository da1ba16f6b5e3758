/*
 * Gift items and received items both extend Item's id, type and count; GiftReceiveData returns
 * both lists together.
 */
using System.Collections.Generic;

namespace WebClient.Struct
{
	public class Item
	{
		/// <summary>
		/// 種別(装備中の武器は 1)
		/// </summary>
		public enum Type
		{
			EquippedWeapon = 1,
		}

		public int id;
		/// <summary>
		/// Plain int, so compare it with (int)Item.Type.EquippedWeapon.
		/// </summary>
		public int type;
		public int cnt;
	}

	public class GiftItem : Item
	{
		public int giftId;
		public string title;
		public string limitDatetime;
		public int flg;
		public string datetime;
	}

	public class ReceiveGiftItem : Item
	{
		public int newCharaFlg;
		public int newFlg;
		public int notReceive;
	}

	public class GiftReceiveData
	{
		public List<GiftItem> giftItemDatas;
		public List<ReceiveGiftItem> receiveDatas;
	}
}
