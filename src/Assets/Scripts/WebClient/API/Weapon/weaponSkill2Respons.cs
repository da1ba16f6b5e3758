/*
 * Skill2 reply carrying one WeaponLvUpData under the weaponList key.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponSkill2Respons : ApiStructBase
	{
		public WeaponLvUpData weaponList;
	}
}
