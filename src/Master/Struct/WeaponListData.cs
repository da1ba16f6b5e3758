/*
 * Pairs a weapon's state with its EvolData record in one list entry.
 */
using System;

namespace WebClient.Struct
{
	[Serializable]
	public class WeaponListData
	{
		public WeaponData weaponData;
		public EvolData evolData;
	}
}
