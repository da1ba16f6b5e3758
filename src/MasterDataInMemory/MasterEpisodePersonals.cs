/*
 * Turns raw personal episode records into typed rows keyed by episodeId. Character, level, needed
 * level, reward type, id and count, the skill level up flag and enable are parsed from strings
 * with Int32.TryParse. Title and timestamps are copied as text.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterEpisodePersonals : MasterDataBase<MasterEpisodePersonalData, EpisodePersonalData ,int> {

    public override string file_name { get { return "jWwtFTKCCXZh"; } }
    public override string master_name { get { return "masterEpisodePersonal"; } }

    protected override void ConvertData(EpisodePersonalData[] in_data)
    {
        // Null input returns before Clear, so rows already loaded survive.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterEpisodePersonalData result = new MasterEpisodePersonalData();
            Int32.TryParse(data.episodeId, out result.episodeId);
            Int32.TryParse(data.characterId, out result.characterId);
            Int32.TryParse(data.level, out result.level);
            Int32.TryParse(data.needLevel, out result.needLevel);
            result.title = data.title;
            // rewardType, rewardId and rewardNum are parsed separately, and each becomes 0 on its
            // own if its text is missing or malformed.
            Int32.TryParse(data.rewardType, out result.rewardType);
            Int32.TryParse(data.rewardId, out result.rewardId);
            Int32.TryParse(data.rewardNum, out result.rewardNum);
            Int32.TryParse(data.skillLvUpFlg, out result.skillLvUpFlg);
            Int32.TryParse(data.enable, out result.enable);
            result.created = data.created;
            result.modified = data.modified;
            // The key is episodeId alone, so one character's episodes each occupy a separate
            // entry.
            data_.Add(result.episodeId, result);
        }
    }
}

[Serializable]
public class MasterEpisodePersonalData
{
    public int episodeId;
    public int characterId;
    public int level;
    public int needLevel;
    public string title;
    public int rewardType;
    public int rewardId;
    public int rewardNum;
    public int skillLvUpFlg;
    public int enable;
    public string script;
    public string created;
    public string modified;
}
