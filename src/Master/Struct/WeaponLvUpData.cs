/*
 * Weapon state before and after a level-up, plus unlocked episodes.
 */
using System.Collections.Generic;

namespace WebClient.Struct
{
	public class WeaponLvUpData
	{
		public WeaponData before;
		public WeaponData after;
		public List<NewEpisodeData> newEpisode;
	}
}
