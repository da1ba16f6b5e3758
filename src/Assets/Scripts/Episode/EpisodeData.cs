/*
 * Holds the chosen episode's fields plus nested classes shaped like the episode index and list
 * responses. A list entry carries child episodes.
 */
using System.Collections.Generic;
public class EpisodeData : object 
{
    public int ID;

    public bool isParentDrawFlg = true;

    public EPISODE_TYPE EpisodeType;

    public int EpisodeID;

    public bool isChildDrawFlg = false;

	/// <summary>
	/// rewardId, skillLevel and skillId are filled from the completion response in
	/// EpisodeStateControl before this object is handed to GameSystem.
	/// </summary>
	public int rewardId;

	public int skillLevel;

	public int skillId;

    /// <summary>
    /// Values are implicit, so NONE is 0 and the rest count up from 1.
    /// </summary>
    public enum EPISODE_TYPE
    {
/// <summary>
/// 未指定
/// </summary>
        NONE,

        MAIN,

        TRAINING,

        FRIENDSHIP,

        PERSONAL,
		
		EVENT,
		
		CAMPAING
    }

	/// <summary>
	/// 新エピソード情報
	/// </summary>
    public class Episode_New
    {
		public int newFlg;
		public int episodeType;
    }

	/// <summary>
	/// エピソードリスト
	/// </summary>
    public class Episode_List
    {
		public string title;
		public int parentId;
		public int enabled;
		public int newFlg;
		public List<Episode_List_Childe> episode;
    }

	/// <summary>
	/// 子エピソードリスト
	/// </summary>
	public class Episode_List_Childe
	{
		public int episodeId;
		public string title;
		public int enabled;
		public int newFlg;
		public string script;
	}
}
