/*
 * Plain int fields for one costume's change: its level, arts level, use count and two kinds of
 * experience.
 */
namespace WebClient.Struct
{
	public class CostumeChangeData
	{
		public int costumeId;
		public int costumeLevel;
		public int potentialArtsLevel;
		public int useCount;
		public int levelExperiencePoint;
		public int skillExperiencePoint;
	}
}
