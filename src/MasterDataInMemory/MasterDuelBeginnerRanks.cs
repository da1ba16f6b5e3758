/*
 * Turns raw duel beginner rank records into typed rows keyed by duelClassRank. The rank and the
 * needed points are parsed from strings with Int32.TryParse, and the rank name and timestamps are
 * copied as text.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterDuelBeginnerRanks : MasterDataBase<MasterDuelBeginnerRankData, DuelBeginnerRankData ,int> {

    public override string file_name { get { return "nJ8eFqgZe2Mc"; } }
    public override string master_name { get { return "masterDuelBeginnerRank"; } }

    protected override void ConvertData(DuelBeginnerRankData[] in_data)
    {
        // Null input returns before Clear, so the ranks already loaded stay.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterDuelBeginnerRankData result = new MasterDuelBeginnerRankData();
            Int32.TryParse(data.duelClassRank, out result.duelClassRank);
            result.rankName = data.rankName;
            Int32.TryParse(data.needPoint, out result.needPoint);
            result.created = data.created;
            result.modified = data.modified;
            // A rank whose text fails to parse is stored under key 0.
            data_.Add(result.duelClassRank, result);
        }
    }
}

[Serializable]
public class MasterDuelBeginnerRankData
{
    public int duelClassRank;
    public string rankName;
    public int needPoint;
    public string created;
    public string modified;
}
