/*
 * Turns server rows of event up-rewards into typed records stored by upRewardMasterId, and finds
 * one record by reward id and rank. ConvertData fills the store that FindData later scans, so
 * FindData finds nothing until a conversion has run.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class MasterEventUpReward : MasterDataBase<MasterEventUpRewardData, WebClient.Struct.MasterEventUpRewards, int>
{
	public override string file_name { get { return "TERfAWARgOSU"; } }
	public override string master_name { get { return "masterEventUpReward"; } }

	protected override void ConvertData(WebClient.Struct.MasterEventUpRewards[] in_data)
	{
		if (null == in_data) return;
		
		// Clearing first makes each conversion replace the previous contents; a null array returns
		// before this and leaves them untouched.
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterEventUpRewardData new_data = new MasterEventUpRewardData();
			int.TryParse(t_data.upRewardMasterId, out new_data.upRewardMasterId);
			int.TryParse(t_data.upRewardId, out new_data.upRewardId);
			int.TryParse(t_data.classRank, out new_data.classRank); // 対象ランク
			// limitValue is parsed as long, unlike the other numeric fields; as with every
			// TryParse here, an unparsable string leaves 0.
			long.TryParse(t_data.limitValue, out new_data.limitValue);
			int.TryParse(t_data.rewardId, out new_data.rewardId);
			new_data.image = t_data.image;
			new_data.msg = t_data.msg;
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;
			
			// Dictionary.Add throws on a repeated upRewardMasterId, which stops the conversion
			// partway.
			data_.Add(new_data.upRewardMasterId, new_data);
		}
	}

	/// <summary>
	/// マスターIDとランクからマスター情報を取得する
	/// </summary>
	/// <param name="master_reward_id">マスターの報酬ID</param>
	/// <param name="class_rank">ランク</param>
	/// <returns></returns>
	public MasterEventUpRewardData FindData(int master_reward_id, int class_rank)
	{
		// Scans every record; with several matches the first in dictionary enumeration order is
		// returned, and null when none match.
		return this.data_.Values.Where(c => c.upRewardId == master_reward_id && c.classRank == class_rank).FirstOrDefault();
	}
}

[System.Serializable]
public class MasterEventUpRewardData
{
	public int upRewardMasterId; 	// マスターID
	public int upRewardId; 			// 報酬ID
	public int classRank; 			// 対象ランク 
	public long limitValue; 		// 条件値
	public int rewardId;			// 報酬
	public string image;			// 画像
	public string msg;				// メッセージ
	
	public string created;
	public string modified;
}
