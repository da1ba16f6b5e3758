/*
 * Turns raw weapon episode records into typed rows keyed by episodeId. Character, level, the
 * needed weapon reinforce value, reward id, skill level up flag and enable are parsed with
 * Int32.TryParse, which gives 0 for bad text. Title and timestamps are copied unchanged.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterEpisodeWeapons : MasterDataBase<MasterEpisodeWeaponData, EpisodeWeaponData ,int> {

    public override string file_name { get { return "yaKJWrnQBn8h"; } }
    public override string master_name { get { return "masterEpisodeWeapon"; } }

    protected override void ConvertData(EpisodeWeaponData[] in_data)
    {
        // Null input returns before Clear, keeping any rows from an earlier load.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterEpisodeWeaponData result = new MasterEpisodeWeaponData();
            Int32.TryParse(data.episodeId, out result.episodeId);
            Int32.TryParse(data.characterId, out result.characterId);
            Int32.TryParse(data.level, out result.level);
            // needWeaponReinforce is parsed like the other numbers, so an empty field reads as 0.
            Int32.TryParse(data.needWeaponReinforce, out result.needWeaponReinforce);
            result.title = data.title;
            Int32.TryParse(data.rewardId, out result.rewardId);
            Int32.TryParse(data.skillLvUpFlg, out result.skillLvUpFlg);
            Int32.TryParse(data.enable, out result.enable);
            result.created = data.created;
            result.modified = data.modified;
            // A record whose episodeId text fails to parse is stored under key 0.
            data_.Add(result.episodeId, result);
        }
    }
}

[Serializable]
public class MasterEpisodeWeaponData
{
    public int episodeId;
    public int characterId;
    public int level;
    public int needWeaponReinforce;
    public string title;
    public int rewardId;
    public int skillLvUpFlg;
    public int enable;
    public string script;
    public string created;
    public string modified;
}
