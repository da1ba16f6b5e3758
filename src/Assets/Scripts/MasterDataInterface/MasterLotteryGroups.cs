/*
 * Converts lottery-group rows into records keyed by group id and step, and returns every step of a
 * group. Each record carries five pairs of a rate and a lottery id (n, r, hr, sr, ssr), all parsed
 * with TryParse, so bad values become 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MasterLotteryGroups : MasterDataBase<MasterLotteryGroupData, WebClient.Struct.LotteryGroupData, string>
{
	public override string file_name { get { return "6NFt8WJZUo5o"; } }
	public override string master_name { get { return "masterLotteryGroup"; } }
	
	protected override void ConvertData(WebClient.Struct.LotteryGroupData[] in_data)
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterLotteryGroupData new_data = new MasterLotteryGroupData();
			int.TryParse(t_data.lotteryGroupId, out new_data.lotteryGroupId);
			int.TryParse(t_data.step, out new_data.step);
			// Each rate is stored as given; nothing here checks that the five rates add up to any
			// total.
			int.TryParse(t_data.nRate, out new_data.nRate);
			int.TryParse(t_data.nLotteryId, out new_data.nLotteryId);
			int.TryParse(t_data.rRate, out new_data.rRate);
			int.TryParse(t_data.rLotteryId, out new_data.rLotteryId);
			int.TryParse(t_data.hrRate, out new_data.hrRate);
			int.TryParse(t_data.hrLotteryId, out new_data.hrLotteryId);
			int.TryParse(t_data.srRate, out new_data.srRate);
			int.TryParse(t_data.srLotteryId, out new_data.srLotteryId);
			int.TryParse(t_data.ssrRate, out new_data.ssrRate);
			int.TryParse(t_data.ssrLotteryId, out new_data.ssrLotteryId);
			
			// キー情報の作成
			string key = new_data.lotteryGroupId.ToString() + "_" + new_data.step.ToString();
			// Joins lotteryGroupId and step with an underscore, e.g. group 7 step 1 gives "7_1"; a
			// repeated pair makes Add throw.
			data_.Add(key, new_data);
		}
	}

	/// <summary>
	/// 抽選グループ情報の取得
	/// </summary>
	/// <param name="lotteryGroupId">抽選グループID</param>
	public List<MasterLotteryGroupData> FindLotteryGroups(int lotteryGroupId)
	{
		// Returns a new list of all steps of the group in dictionary enumeration order, not sorted
		// by step; it is empty when nothing matches.
		return this.data_.Values.Where(c => c.lotteryGroupId == lotteryGroupId).ToList();
	}
}

// 抽選グループデータ構造
[System.Serializable]
public class MasterLotteryGroupData
{
	public int lotteryGroupId;
	public int step;
	public int nRate;
	public int nLotteryId;
	public int rRate;
	public int rLotteryId;
	public int hrRate;
	public int hrLotteryId;
	public int srRate;
	public int srLotteryId;
	public int ssrRate;
	public int ssrLotteryId;
}
