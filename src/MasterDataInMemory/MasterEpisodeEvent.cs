/*
 * Turns raw episode event records into typed rows keyed by episodeId. The numeric fields are
 * parsed from strings with Int32.TryParse, which gives 0 for bad text. Title, script and
 * timestamps are copied unchanged.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterEpisodeEvent : MasterDataBase<MasterEpisodeEventData, EpisodeEventData ,int> {

    public override string file_name { get { return "x8VH3iaQM8j9"; } }
    public override string master_name { get { return "masterEpisodeEvent"; } }

    protected override void ConvertData(EpisodeEventData[] in_data)
    {
        // Null input returns before Clear, so rows already loaded stay.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterEpisodeEventData result = new MasterEpisodeEventData();
            Int32.TryParse(data.episodeId, out result.episodeId);
            Int32.TryParse(data.eventId, out result.eventId);
            Int32.TryParse(data.status, out result.status);
            Int32.TryParse(data.cnt, out result.cnt);
            result.title = data.title;
            Int32.TryParse(data.enable, out result.enable);
            // The script text is copied from the record as it is.
            result.script = data.script;
            result.created = data.created;
            result.modified = data.modified;
            // Keyed by episodeId, not eventId, so finding rows by eventId means scanning the
            // values.
            data_.Add(result.episodeId, result);
        }
    }
}

[Serializable]
public class MasterEpisodeEventData
{
    public int episodeId;
    public int eventId;
    public int status;
    public int cnt;
    public string title;
    public int enable;
    public string script;
    public string created;
    public string modified;

}
