/*
 * Holds an event id and a guild id. MasterEventGuild makes one per row as its table key.
 */
using WebClient.Struct;

/// <summary>
/// ギルドマスタのキー
/// </summary>
public class MasterEventGuildKey{
	public int eventId;
	public int guildId;

	public MasterEventGuildKey(int eventId , int guildId){
		this.eventId = eventId;
		this.guildId = guildId;
	}
}
