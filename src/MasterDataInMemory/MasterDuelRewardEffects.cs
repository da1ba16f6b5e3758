/*
 * Turns raw duel reward effect records into typed rows keyed by duelClassRank. The rank, reward
 * value and target rank are parsed with Int32.TryParse, which gives 0 for bad text. The rank name
 * and timestamps are copied unchanged.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterDuelRewardEffects : MasterDataBase<MasterDuelRewardEffectData, DuelRewardEffectData ,int> {

    public override string file_name { get { return "aRVXfpuFnDfc"; } }
    public override string master_name { get { return "masterDuelRewardEffect"; } }

    protected override void ConvertData(DuelRewardEffectData[] in_data)
    {
        // Null input returns before Clear, so the table keeps its previous rows.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterDuelRewardEffectData result = new MasterDuelRewardEffectData();
            Int32.TryParse(data.duelClassRank, out result.duelClassRank);
            Int32.TryParse(data.rewardValue, out result.rewardValue);
            result.rankName = data.rankName;

            Int32.TryParse(data.targetRank, out result.targetRank);
            result.created = data.created;
            result.modified = data.modified;
            // Keyed by duelClassRank only. targetRank is stored in the row but is not part of the
            // key.
            data_.Add(result.duelClassRank, result);
        }
    }
}

[Serializable]
public class MasterDuelRewardEffectData
{
    public int duelClassRank;
    public int rewardValue;
    public string rankName;
    public int targetRank;
    public string created;
    public string modified;
}
