/*
 * Works out what drawing a gasha costs and whether the player can afford it from the point list,
 * and groups gashas by group id for the list pages. GetConsumeItemData takes any ticket count for
 * the gasha, applies the tutorial override, then prices in tickets or in the payment type's
 * currency and computes the draw count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gacha2
{
	/// <summary>
	/// ガシャを引くのに使うもの（名前・単位・所持数・消費数・回数・引けるか）
	/// </summary>
	public class ConsumeItemData
	{
		public string useItemName = string.Empty;
		public string itemUnitName = string.Empty;
		public int possessionItemCount;
		public int useItemCount;
		public int playCount;
		public bool playable;
	}

	/// <summary>
	/// ガシャの一覧で共通の計算
	/// </summary>
	public static class GachaUtility
	{
		/// <summary>
		/// ガシャをグループごとにまとめる（並びはそのまま）
		/// </summary>
		public static Dictionary<int, List<GachaAPIData.Gasha_Data>> CreateGroupDictionary(List<GachaAPIData.Gasha_Data> list)
		{
			var dictionary = new Dictionary<int, List<GachaAPIData.Gasha_Data>>();
			foreach (var gasha in list)
			{
				List<GachaAPIData.Gasha_Data> group;
				if (!dictionary.TryGetValue(gasha.gashaGroupId, out group))
				{
					group = new List<GachaAPIData.Gasha_Data>();
					dictionary.Add(gasha.gashaGroupId, group);
				}
				// Each gasha is appended to its group's list, so within a group the input order is
				// kept.
				group.Add(gasha);
			}
			return dictionary;
		}

		/// <summary>
		/// 箱の見た目で出すガシャか（限定ボックス、ドリーム）
		/// </summary>
		public static bool IsBoxPrefab(GachaAPIData.Gasha_Data data)
		{
			return data.gashaType == 1 || data.gashaType == 3;
		}

		/// <summary>
		/// そのガシャを引くのに使うものと、今の所持数で引けるか
		/// </summary>
		public static ConsumeItemData GetConsumeItemData(GachaAPIData.Gasha_Data data, GachaAPIData.Point_List_Data pointList)
		{
			var consume = new ConsumeItemData();

			// A ticket matches when its ticketId equals the gasha id; with no match the count
			// stays 0.
			var ticketData = pointList.ticketLists.Find(x => x.ticketId == data.gashaId);
			if (ticketData != null)
			{
				consume.possessionItemCount = ticketData.ticketCount;
			}

			if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
			{
				// During the tutorial the player counts as holding exactly one ticket, whatever
				// the point list says.
				consume.possessionItemCount = 1;
				consume.useItemName = "チュートリアルガシャチケット";
				consume.itemUnitName = "枚";
			}

			if (data.paymentType != 3)
			{
				// Tickets are used only when the gasha accepts them and enough are held: a ticket
				// cost of 1 with 1 held uses tickets, a ticket cost of 0 never does.
				var isUseTicket = data.ticket > 0 && consume.possessionItemCount >= data.ticket;
				if (isUseTicket)
				{
					SetTicketName(consume, data);
				}
				else
				{
					switch (data.paymentType)
					{
						case 0:
							consume.useItemName = "キラストーン";
							consume.itemUnitName = "個";
							// The held count is replaced by the currency balance, dropping the
							// ticket count read above.
							consume.possessionItemCount = pointList.raremanadite;
							break;
						case 1:
							consume.useItemName = "フェスコイン";
							consume.itemUnitName = "枚";
							consume.possessionItemCount = pointList.manadite;
							break;
						case 2:
							consume.useItemName = "イベントポイント";
							consume.itemUnitName = string.Empty;
							var eventPoints = pointList.eventPoints.Find(x => x.eventId == data.eventId);
							if (eventPoints != null)
							{
								consume.possessionItemCount = eventPoints.eventPoint;
							}
							break;
						default:
							break;
					}
				}

				int cost = isUseTicket ? data.ticket : data.price;
				// When tickets are used playable is true at once, since isUseTicket already
				// required enough of them.
				consume.playable = isUseTicket || consume.possessionItemCount >= data.price;
				if (data.drawType == 2)
				{
					// Repeat draws take as many as the held amount covers, clamped to 1..count: 25
					// held at cost 3 with count 10 gives 8 draws using 24, and 2 held still gives
					// 1 draw using 3.
					consume.playCount = Mathf.Clamp(consume.possessionItemCount / cost, 1, data.count);
					consume.useItemCount = consume.playCount * cost;
				}
				else
				{
					consume.playCount = data.count;
					consume.useItemCount = cost;
				}
			}
			else
			{
				if (!GameSystem.instance.user_parameter_.user_data_.isTutorial())
				{
					// In the tutorial the tutorial ticket name set above is kept.
					SetTicketName(consume, data);
				}

				consume.playable = consume.possessionItemCount >= data.ticket;
				if (data.drawType == 2)
				{
					consume.playCount = Mathf.Clamp(consume.possessionItemCount / data.ticket, 1, data.count);
					consume.useItemCount = consume.playCount * data.ticket;
				}
				else
				{
					consume.playCount = data.count;
					consume.useItemCount = data.ticket;
				}
			}

			return consume;
		}

		static void SetTicketName(ConsumeItemData consume, GachaAPIData.Gasha_Data data)
		{
			// The item key is the gasha id and 6 joined by an underscore.
			var masterItem = GameSystem.instance.master_data_service.masterItems[data.gashaId + "_" + 6];
			if (masterItem != null)
			{
				consume.useItemName = masterItem.itemName;
				consume.itemUnitName = "枚";
			}
		}
	}
}
