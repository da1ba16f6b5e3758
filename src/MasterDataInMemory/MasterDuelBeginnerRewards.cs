/*
 * Turns raw duel beginner reward records into typed rows keyed by duelClassRank. The rank, reward
 * item id and rewardValues are parsed with Int32.TryParse, which gives 0 for null or malformed
 * text.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterDuelBeginnerRewards : MasterDataBase<MasterDuelBeginnerRewardData, DuelBeginnerRewardData ,int> {

    public override string file_name { get { return "Y4GXy5Zryxv6"; } }
    public override string master_name { get { return "masterDuelBeginnerReward"; } }

    protected override void ConvertData(DuelBeginnerRewardData[] in_data)
    {
        // Null input returns before Clear, keeping the rows already loaded.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterDuelBeginnerRewardData result = new MasterDuelBeginnerRewardData();
            Int32.TryParse(data.duelClassRank, out result.duelClassRank);
            Int32.TryParse(data.rewardItemId, out result.rewardItemId);
            Int32.TryParse(data.rewardValues, out result.rewardValues);
            result.created = data.created;
            result.modified = data.modified;
            // The key is duelClassRank alone, so each rank maps to one row holding one
            // rewardItemId and one rewardValues number.
            data_.Add(result.duelClassRank, result);
        }
    }
}

[Serializable]
public class MasterDuelBeginnerRewardData
{
    public int duelClassRank;
    public int rewardItemId;
    public int rewardValues;
    public string created;
    public string modified;
}
