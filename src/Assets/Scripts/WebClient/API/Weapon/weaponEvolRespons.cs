/*
 * Evolve reply carrying a single WeaponData under the weaponList key.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponEvolRespons : ApiStructBase
	{
		public WeaponData weaponList;
	}
}
