/*
 * Turns raw event records into typed MasterEventData rows keyed by eventId. The event type, party
 * type and the ranking, score and up reward ids are parsed from strings with Int32.TryParse, which
 * gives 0 for null or malformed text. Name, banner, start and end adv values, start and end times,
 * description and timestamps are copied as text. Nothing here checks or interprets the times.
 */
using System;

using WebClient.Struct;

[Serializable]
public class MasterEvent : MasterDataBase<MasterEventData, MasterEventDatas ,int> {

    public override string file_name { get { return "RsvuQGHRWWWW"; } }
    public override string master_name { get { return "masterEvent"; } }

    protected override void ConvertData(MasterEventDatas[] in_data)
    {
        // Null input returns before Clear, so the events already loaded remain.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            
            MasterEventData result = new MasterEventData();
            Int32.TryParse(data.eventId, out result.eventId);
            result.eventName = data.eventName;
            Int32.TryParse(data.eventType, out result.eventType);
            Int32.TryParse(data.partyType, out result.partyType);
            result.banner = data.banner;
            result.startAdv = data.startAdv;
            result.endAdv = data.endAdv;
            // These three reward ids are only stored as numbers here. No link to other tables is
            // checked.
            Int32.TryParse(data.rankingRewardId, out result.rankingRewardId);
            Int32.TryParse(data.scoreRewardId, out result.scoreRewardId);
            Int32.TryParse(data.upRewardId, out result.upRewardId);
            // Start and end times stay raw strings and are not parsed or compared here.
            result.startTime = data.startTime;
            result.endTime = data.endTime;
            result.description = data.description;
            result.created = data.created;
            result.modified = data.modified;
            // A record whose eventId text fails to parse is stored under key 0.
            data_.Add(result.eventId, result);
        }
    }
}

[Serializable]
public class MasterEventData
{
    public int eventId;
    public string eventName;
    public int eventType;

    public int partyType;

    public string banner;

    public string startAdv;

    public string endAdv;

    public int rankingRewardId;

    public int scoreRewardId;

    public int upRewardId;

    public string startTime;

    public string endTime;

    public string description;

    public string created;

    public string modified;
}
