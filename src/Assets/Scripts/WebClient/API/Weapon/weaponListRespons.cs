/*
 * Per-character reply holding a list of WeaponListData entries.
 */
using System.Collections.Generic;

using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponListRespons : ApiStructBase
	{
		public List<WeaponListData> weaponList;
	}
}
