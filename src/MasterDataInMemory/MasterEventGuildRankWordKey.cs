/*
 * Holds an event id, guild id and rank together. MasterEventGuildRankWord makes one per row as its
 * table key.
 */
using WebClient.Struct;

/// <summary>
/// ギルドランクワードのキー
/// </summary>
public class MasterEventGuildRankWordKey{
	public int eventId;
	public int guildId;
	public int rank;
	
	public MasterEventGuildRankWordKey(int eventId , int guildId , int rank){
		this.eventId = eventId;
		this.guildId = guildId;
		this.rank = rank;
	}
}
