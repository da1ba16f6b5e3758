/*
 * Strength reply carrying one WeaponLvUpData under the weaponList key.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weponStrengthRespons : ApiStructBase
	{
		public WeaponLvUpData weaponList;
	}
}
