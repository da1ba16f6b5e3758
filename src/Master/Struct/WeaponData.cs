/*
 * Serializable weapon state like CostumeData, but it also carries addSkillExp1 and addSkillExp2
 * beside each skill's experience and has no updateTime.
 */
using System;

namespace WebClient.Struct
{
	[Serializable]
	public class WeaponData
	{
		public int weaponId;
		public int evolution;
		public int evolutionMax;
		public int weaponLevel;
		public int weaponMaxLv;
		public int exp;
		public int skillLvUpId1;
		public int skillLvUpId2;
		public int nextLevelExp;
		public int nextSkillLevelExp;
		public int addExp;
		public int addSkillExp1;
		public int skillExp1;
		public int addSkillExp2;
		public int skillExp2;
		public string createTime;
	}
}
