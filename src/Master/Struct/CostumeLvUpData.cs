/*
 * Holds a costume's data before and after a level-up, plus any episodes that the level-up
 * unlocked.
 */
using System.Collections.Generic;

namespace WebClient.Struct
{
	public class CostumeLvUpData
	{
		public CostumeData before;
		public CostumeData after;
		public List<NewEpisodeData> newEpisode;
	}

	/// <summary>
	/// 新規エピソード開放情報
	/// </summary>
	public class NewEpisodeData {
		public int episodeId;
		public string title;
	}
}
