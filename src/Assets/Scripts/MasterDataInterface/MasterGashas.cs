/*
 * Converts gacha rows into records keyed by gashaId and step, and returns all steps of one gacha.
 * Every numeric column goes through int.TryParse, so a missing or malformed value becomes 0 rather
 * than stopping the load. String columns such as the banners, bonus, token and start and end
 * datetimes are copied unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MasterGashas : MasterDataBase<MasterGashaData, WebClient.Struct.GashaData, string>
{
	public override string file_name { get { return "sueFmm0pU7vT"; } }
	public override string master_name { get { return "masterGasha"; } }


	protected override void ConvertData(WebClient.Struct.GashaData[] in_data)
	{
		if (null == in_data) return;

		// Clearing first makes each conversion replace earlier data; a null array returns before
		// this and keeps the old data.
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterGashaData new_data = new MasterGashaData();
			// gashaId and step together form the key below, so these two parses decide where the
			// record is stored.
			int.TryParse(t_data.gashaId, out new_data.gashaId);
			int.TryParse(t_data.step, out new_data.step);
			int.TryParse(t_data.lotteryGroupId, out new_data.lotteryGroupId);
			new_data.name = t_data.name;
			int.TryParse(t_data.itemType, out new_data.itemType);
			int.TryParse(t_data.tabType, out new_data.tabType);
			int.TryParse(t_data.order, out new_data.order);
			int.TryParse(t_data.gashaType, out new_data.gashaType);
			int.TryParse(t_data.drawType, out new_data.drawType);
			int.TryParse(t_data.paymentType, out new_data.paymentType);
			int.TryParse(t_data.firstLotteryGroupId, out new_data.firstLotteryGroupId);
			int.TryParse(t_data.dailyLotteryGroupId, out new_data.dailyLotteryGroupId);
			int.TryParse(t_data.nLotteryGroupId, out new_data.nLotteryGroupId);
			int.TryParse(t_data.firstPrice, out new_data.firstPrice);
			int.TryParse(t_data.dailyPrice, out new_data.dailyPrice);
			int.TryParse(t_data.price, out new_data.price);
			int.TryParse(t_data.ticket, out new_data.ticket);
			int.TryParse(t_data.itemId, out new_data.itemId);
			int.TryParse(t_data.count, out new_data.count);
			int.TryParse(t_data.boxId, out new_data.boxId);
			int.TryParse(t_data.boxType, out new_data.boxType);
			int.TryParse(t_data.eventId, out new_data.eventId);
			int.TryParse(t_data.maxStep, out new_data.maxStep);
			int.TryParse(t_data.stepType, out new_data.stepType);
			new_data.banner1 = t_data.banner1;
			new_data.banner2 = t_data.banner2;
			new_data.banner3 = t_data.banner3;
			new_data.banner4 = t_data.banner4;
			new_data.bonus = t_data.bonus;
			int.TryParse(t_data.bonusId, out new_data.bonusId);
			// rateFlg is kept as an int, not a bool, so whatever integer the source holds is
			// stored as is.
			int.TryParse(t_data.rateFlg, out new_data.rateFlg);
			new_data.token = t_data.token;
			// The datetimes stay as strings; nothing here parses or checks them.
			new_data.startDatetime = t_data.startDatetime;
			new_data.endDatetime = t_data.endDatetime;
			int.TryParse(t_data.messageId, out new_data.messageId);
			int.TryParse(t_data.normalTitleId, out new_data.normalTitleId);
			int.TryParse(t_data.firstTitleId, out new_data.firstTitleId);
			int.TryParse(t_data.dailyTitleId, out new_data.dailyTitleId);
			int.TryParse(t_data.nLotteryTitleId, out new_data.nLotteryTitleId);
			int.TryParse(t_data.groupLocalOrder, out new_data.groupLocalOrder);

			// キー情報の作成
			string key = new_data.gashaId.ToString() + "_" + new_data.step.ToString();
			// Joins gashaId and step with an underscore, e.g. gashaId 12 step 3 gives "12_3", and
			// an unparsable step gives "12_0"; Add throws if two rows produce the same key.
			data_.Add(key, new_data);
		}
	}

	/// <summary>
	/// ガシャ情報の取得
	/// </summary>
	/// <param name="gashaId">ガシャMasterId</param>
	public List<MasterGashaData> FindGashas(int gashaId)
	{
		// Returns every step of the gacha in a new list, in dictionary enumeration order rather
		// than by step; the list is empty when the id is unknown.
		return this.data_.Values.Where(c => c.gashaId == gashaId).ToList();
	}
}

/// <summary>
/// Flat record of one gacha step; each numeric field holds 0 wherever the source value did not
/// parse.
/// </summary>
[System.Serializable]
public class MasterGashaData
{
	public int gashaId;
	public int step;
	public int lotteryGroupId;
	public string name;
	public int itemType;
	public int tabType;
	public int order;
	public int gashaType;
	public int drawType;
	public int paymentType;
	public int firstLotteryGroupId;
	public int dailyLotteryGroupId;
	public int nLotteryGroupId;
	public int firstPrice;
	public int dailyPrice;
	public int price;
	public int ticket;
	public int itemId;
	public int count;
	public int boxId;
	public int boxType;
	public int eventId;
	public int maxStep;
	public int stepType;
	public string banner1;
	public string banner2;
	public string banner3;
	public string banner4;
	public string bonus;
	public int bonusId;
	public int rateFlg;
	public string token;
	public string startDatetime;
	public string endDatetime;
	public int messageId;
	public int normalTitleId;
	public int firstTitleId;
	public int dailyTitleId;
	public int nLotteryTitleId;
	public int groupLocalOrder;
}
