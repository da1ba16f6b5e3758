/*
 * Turns raw episode costume records into typed rows keyed by episodeId. The episode, character,
 * costume, level, reward, skill level up flag and enable values are parsed from strings with
 * Int32.TryParse. Title and timestamps are copied as text.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterEpisodeCostumes : MasterDataBase<MasterEpisodeCostumeData, EpisodeCostumeData ,int> {

    public override string file_name { get { return "UXjcKSHumvSD"; } }
    public override string master_name { get { return "masterEpisodeCostume"; } }

    protected override void ConvertData(EpisodeCostumeData[] in_data)
    {
        // Null input returns before Clear, so rows from an earlier load remain.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterEpisodeCostumeData result = new MasterEpisodeCostumeData();
            Int32.TryParse(data.episodeId, out result.episodeId);
            Int32.TryParse(data.characterId, out result.characterId);
            Int32.TryParse(data.costumeId, out result.costumeId);
            Int32.TryParse(data.level, out result.level);
            result.title = data.title;
            Int32.TryParse(data.rewardId, out result.rewardId);
            // The two flag fields are plain ints parsed like the other numbers, so missing or
            // malformed text reads as 0.
            Int32.TryParse(data.skillLvUpFlg, out result.skillLvUpFlg);
            Int32.TryParse(data.enable, out result.enable);
            result.created = data.created;
            result.modified = data.modified;
            // The key is episodeId, not characterId or costumeId, so one character's several
            // costume episodes each get their own entry.
            data_.Add(result.episodeId, result);
        }
    }
}

[Serializable]
public class MasterEpisodeCostumeData
{
    public int episodeId;
    public int characterId;
    public int costumeId;
    public int level;
    public string title;
    public int rewardId;
    public int skillLvUpFlg;
    public int enable;
    public string script;
    public string created;
    public string modified;
}
