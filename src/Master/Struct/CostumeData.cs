/*
 * Serializable costume state: level and cap, experience, and two skill slots, each pairing a
 * skillLvUpId with its skillExp.
 */
using System;

namespace WebClient.Struct
{
	[Serializable]
	public class CostumeData
	{
		public int costumeId;
		public int costumeLevel;
		public int costumeMaxLv;
		public int addExp;
		public int exp;
		public int skillLvUpId1;
		public int skillExp1;
		public int skillLvUpId2;
		public int skillExp2;
		public int nextLevelExp;
		public int nextSkillLevelExp;
		/// <summary>
		/// Both times stay raw strings; nothing here parses them.
		/// </summary>
		public string createTime;
		public string updateTime;
		public int evolution;
		public int evolutionMax;
	}
}
