/*
 * Plain data classes for the gacha API, covering gacha entries, lineups with per-rarity rates and
 * their items, point and ticket balances, and draw results, all gathered in Gacha_Data_List. They
 * hold values only and have no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaAPIData{

		public class Gasha_Data{
				public int gashaId;
				public int eventId;
				public string banner1;
				public string bonus;
				public int count;
				public int itemType;
				public int order;
				public int drawType;
				public int gashaType;
				public int tabType;
				public int paymentType;
				public int price;
				public int ticket;
				public int boxCount;
				public int userBoxCount;
				public int userStepCount;
				public string endDatetime;
				public int gashaGroupId;
				public int itemId;
		}

		public class GashaLineup_Data
		{
				public int gashaId;
				public string name;
				/// <summary>
				/// The probability screen treats type 1 as a weapon, type 2 as a costume and any
				/// other type as an item.
				/// </summary>
				public List<GachaItemData> objects;
				/// <summary>
				/// Per-rarity rates from N to SSR, which the probability screen rounds to two
				/// decimals and prints with a percent sign.
				/// </summary>
				public double nRate;
				public double rRate;
				public double hrRate;
				public double srRate;
				public double ssrRate;
				public int messageId;
				public int groupLocalOrder;
		}

		public class GachaItemData
		{
				public int id;
				public int type;
				public int cnt;
				/// <summary>
				/// In box gachas only items with boxCount above zero are listed, each shown as
				/// userBoxCount/boxCount and also summed into a total.
				/// </summary>
				public int boxCount;
				public int userBoxCount;
		}

		public class Point_List_Data
		{
				public List<PointData> eventPoints;
				public int manadite;
				public int raremanadite;
				public int raremanaditePaid;
				public List<TicketData> ticketLists;
		}

		public class PointData
		{
				public int eventId;
				public int eventPoint;
		}

		public class TicketData
		{
				public int ticketId;
				public int ticketCount;
		}

		public class GachaDrawData
		{
				public int newCharaFlg;
				public int newFlg;
				public int id;
				public int type;
				public int cnt;
				public int specialEffectFlg;
		}

		public class Gacha_Data_List
		{
				public List<Gasha_Data> gashas;
				public List<GashaLineup_Data> gashaLineups;
				public Point_List_Data pointList;
				public List<GachaDrawData> objects;
		}
}
