/*
 * Date-string checks that reject null, empty or the all-zero timestamp; the two-argument form
 * needs both strings to pass.
 */
using UnityEngine;

namespace TreasureChest
{
	public static class Utility
	{
		public static bool CheckDateTime(string time)
		{
			return !string.IsNullOrEmpty(time) && time != "0000-00-00 00:00:00";
		}

		public static bool CheckDateTime(string start_time, string end_time)
		{
			return CheckDateTime(start_time) && CheckDateTime(end_time);
		}
	}
}
