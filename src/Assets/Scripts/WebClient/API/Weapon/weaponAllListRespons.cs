/*
 * Full weapon list reply: weapon entries, special effect ids and a tutorial flag that stays 0 when
 * the reply omits it.
 */
using System.Collections.Generic;

using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponAllListRespons : ApiStructBase
	{
		/// <summary>
		/// 武器リスト
		/// </summary>
		public List<WeaponListData> weaponList;

		//チュートリアルフラグ
		public int tutorialFlg = 0;

		/// <summary>
		/// 特殊効果リスト
		/// </summary>
		public List<SpecialEffects> specialEffects;
		
		public class SpecialEffects
		{
			public int id;
		}
	}
}
