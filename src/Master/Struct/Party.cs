/*
 * Serializable party layout: five numbered slots each take a character, skill flag, weapon and
 * costume, with three support characters beside them.
 */
using System;

namespace WebClient.Struct
{
	[Serializable]
	public class Party
	{
		public string teamName;
		public int partyType;
		public int partyNo;
		/// <summary>
		/// Slot N is spread over characterIdN, skillFlgN, weaponIdN and costumeIdN, so the same
		/// number addresses one member.
		/// </summary>
		public int characterId1;
		public int characterId2;
		public int characterId3;
		public int characterId4;
		public int characterId5;
		public int skillFlg1;
		public int skillFlg2;
		public int skillFlg3;
		public int skillFlg4;
		public int skillFlg5;
		public int weaponId1;
		public int weaponId2;
		public int weaponId3;
		public int weaponId4;
		public int weaponId5;
		public int costumeId1;
		public int costumeId2;
		public int costumeId3;
		public int costumeId4;
		public int costumeId5;
		public int supportCharacterId1;
		public int supportCharacterId2;
		public int supportCharacterId3;
	}
}
