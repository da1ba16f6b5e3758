/*
 * Turns raw main episode records into typed rows keyed by episodeId. FindEpsodeData adds a lookup
 * by quest stage over the same rows. Numeric fields are parsed with Int32.TryParse, which gives 0
 * for null or malformed text. Title, script and timestamps are copied unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using WebClient.Struct;

[Serializable]
public class MasterEpisodeMains : MasterDataBase<MasterEpisodeMainData, EpisodeMainData ,int> {

    public override string file_name { get { return "udbZZLSpmL3s"; } }
    public override string master_name { get { return "masterEpisodeMain"; } }

    protected override void ConvertData(EpisodeMainData[] in_data)
    {
        // Null input returns before Clear, so the earlier table is kept.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterEpisodeMainData result = new MasterEpisodeMainData();
            Int32.TryParse(data.episodeId, out result.episodeId);
            Int32.TryParse(data.questStageId, out result.questStageId);
            Int32.TryParse(data.status, out result.status);
            result.title = data.title;
            Int32.TryParse(data.rewardId, out result.rewardId);
            Int32.TryParse(data.enable, out result.enable);
            result.script = data.script;
            result.created = data.created;
            result.modified = data.modified;
            // A record with unparsable episodeId text is stored under key 0.
            data_.Add(result.episodeId, result);
        }
    }

    /// <summary>
    /// クエストステージIDにマッチする物を返す
    /// </summary>
    /// <returns>The epsode data.</returns>
    /// <param name="quest_stage_id">Quest stage identifier.</param>
    public List<MasterEpisodeMainData> FindEpsodeData(int quest_stage_id){
        // The table is keyed by episodeId, so this scans every row. It returns a new list, which
        // is empty when no row has this questStageId.
        return data_.Values
            .Where(c => c.questStageId == quest_stage_id)
            .ToList();
    }
}

[Serializable]
public class MasterEpisodeMainData
{
    public int episodeId;
    public int questStageId;
    public int status;
    public string title;
    public int rewardId;
    public int enable;
    public string script;
    public string created;
    public string modified;
}
