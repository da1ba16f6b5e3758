/*
 * Turns raw guild rank word records into typed rows. Each is keyed by a
 * MasterEventGuildRankWordKey made from its event id, guild id and rank. The ids and rank are
 * parsed with Int32.TryParse, which gives 0 for bad text, and the word and timestamps are copied.
 * GetEventGuildRankWords gathers every row of one event by filtering the stored values.
 */
using System;
using System.Linq;

using WebClient.Struct;

/// <summary>
/// ギルドランク毎に表示するセリフのマスターデータ
/// </summary>
[Serializable]
public class MasterEventGuildRankWord : MasterDataBase<MasterEventGuildRankWordData, EventGuildRankWordData ,MasterEventGuildRankWordKey> {

    public override string file_name { get { return "JKm0UurwPDQZ"; } }
    public override string master_name { get { return "masterEventGuildRankWord"; } }

    protected override void ConvertData(EventGuildRankWordData[] in_data)
    {
		// Null input returns before Clear, so rows already loaded stay.
		if (in_data == null)
			return;
		
		data_.Clear();
		
		foreach (var data in in_data) {
			
			MasterEventGuildRankWordData result = new MasterEventGuildRankWordData();
			Int32.TryParse (data.eventId, out result.eventId);
			Int32.TryParse (data.guildId, out result.guildId);
			Int32.TryParse (data.rank, out result.rank);
			result.word = data.word;
			result.created = data.created;
			result.modified = data.modified;
			// Each row gets its own new key object built from the three parsed values.
			data_.Add (new MasterEventGuildRankWordKey (result.eventId, result.guildId, result.rank), result);

		}
    }

	/// <summary>
	/// 指定したイベントに存在するギルドランク毎の目標を全て返す
	/// </summary>
	/// <returns>The event guild rank words.</returns>
	/// <param name="event_id">Event identifier.</param>
	public MasterEventGuildRankWordData[] GetEventGuildRankWords(int event_id){
		// Scans all values by eventId, across every guild and rank. It returns a new array, which
		// is empty when nothing matches.
		return data_.Values
			.Where (a => a.eventId == event_id)
			.ToArray ();
	}
}

[Serializable]
public class MasterEventGuildRankWordData
{
    public int eventId;
    public int guildId;
    public int rank;
    public string word;
    public string created;
    public string modified;
}
