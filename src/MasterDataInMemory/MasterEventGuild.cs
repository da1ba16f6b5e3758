/*
 * Turns raw event guild records into typed rows, each keyed by a MasterEventGuildKey built from
 * the parsed eventId and guildId. Numeric fields, including the X and Y positions, are parsed with
 * Int32.TryParse. Name, emblem, color, area and character icons and timestamps are copied as text.
 * GetEventGuilds gathers all rows of one event by filtering the stored values.
 */
using System;
using System.Linq;

using WebClient.Struct;

[Serializable]
public class MasterEventGuild : MasterDataBase<MasterEventGuildData, EventGuildData ,MasterEventGuildKey> {

    public override string file_name { get { return "s5bpeySNZTL1"; } }
    public override string master_name { get { return "masterEventGuild"; } }

    protected override void ConvertData(EventGuildData[] in_data)
    {
        // Null input returns before Clear, so the guilds already loaded stay.
        if (in_data == null)
            return;
        data_.Clear();
        foreach(var data in in_data) {
            MasterEventGuildData result = new MasterEventGuildData();
            Int32.TryParse(data.eventId, out result.eventId);
            Int32.TryParse(data.guildId, out result.guildId);
            result.guildName = data.guildName;
            result.emblemIcon = data.emblemIcon;
            result.color = data.color;
            Int32.TryParse(data.positionX, out result.positionX);
            Int32.TryParse(data.positionY, out result.positionY);
            result.areaIcon = data.areaIcon;
            result.characterIcon = data.characterIcon;
            result.created = data.created;
            result.modified = data.modified;
            // A new key object is made for each row from the already parsed ids, so an unparsable
            // id contributes 0.
            data_.Add(new MasterEventGuildKey(result.eventId, result.guildId), result);
        }
    }

    /// <summary>
    /// 指定したイベントに存在する目標を全て返す
    /// </summary>
    /// <returns>The event guilds.</returns>
    /// <param name="eventId">Event identifier.</param>
    public MasterEventGuildData[] GetEventGuilds(int eventId){
        // Filters the values, not the keys, over every row. It returns a new array, which is empty
        // when the event has no guilds.
        return data_.Values
            .Where(a => a.eventId == eventId)
            .ToArray();
    }
}

[Serializable]
public class MasterEventGuildData
{
    public int eventId;
    public int guildId;
    public string guildName;
    public string emblemIcon;
    public string color;
    public int positionX;
    public int positionY;
    public string areaIcon;
    public string characterIcon;
    public string created;
    public string modified;
}
