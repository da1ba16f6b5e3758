/*
 * Converts lottery rows into records keyed by lottery id, object id and object type, and lists all
 * entries of one lottery.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MasterLotterys : MasterDataBase<MasterLotteryData, WebClient.Struct.LotteryData, string>
{
	public override string file_name { get { return "otExFOFWP8DN"; } }
	public override string master_name { get { return "masterLottery"; } }
	
	protected override void ConvertData(WebClient.Struct.LotteryData[] in_data)
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterLotteryData new_data = new MasterLotteryData();
			int.TryParse(t_data.lotteryId, out new_data.lotteryId);
			int.TryParse(t_data.objectId, out new_data.objectId);
			int.TryParse(t_data.objectType, out new_data.objectType);
			int.TryParse(t_data.expectedValue, out new_data.expectedValue);
			// deleted is parsed into the record but not used as a filter: rows are stored whatever
			// its value, and FindLotterys returns them too.
			int.TryParse(t_data.deleted, out new_data.deleted);
			
			// キー情報の作成
			string key = new_data.lotteryId.ToString() + "_" + new_data.objectId.ToString() + "_" + new_data.objectType.ToString();
			// Three-part key, e.g. lottery 4, object 15, type 2 gives "4_15_2"; Add throws only
			// when all three parts repeat.
			data_.Add(key, new_data);
		}
	}

	/// <summary>
	/// 抽選情報の取得
	/// </summary>
	/// <param name="lotteryId">抽選ID</param>
	public List<MasterLotteryData> FindLotterys(int lotteryId)
	{
		// Scans all entries and returns a new list, which is empty when the lottery id is unknown.
		return this.data_.Values.Where(c => c.lotteryId == lotteryId).ToList();
	}
}

// 抽選データ構造
[System.Serializable]
public class MasterLotteryData
{
	public int lotteryId;
	public int objectId;
	public int objectType;
	public int expectedValue;
	public int deleted;
}
