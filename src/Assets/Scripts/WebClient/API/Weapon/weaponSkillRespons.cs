/*
 * Skill reply carrying one WeaponLvUpData under the weaponList key.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponSkillRespons : ApiStructBase
	{
		public WeaponLvUpData weaponList;
	}
}
