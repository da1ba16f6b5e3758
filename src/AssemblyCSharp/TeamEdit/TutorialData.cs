/*
 * Editor-created asset that holds a fixed array of party records and a fixed array of character
 * records.
 */
using UnityEngine;

namespace TeamEdit
{
	[CreateAssetMenu(menuName = "ScriptableObject/TeamEdit/TutorialData")]
	public class TutorialData : ScriptableObject
	{
		//-----------------------------------------
		// type share 
		//-----------------------------------------
		public WebClient.Struct.Party[]				party_data_list_;				//!< パーティDataList
		public WebClient.Struct.Character[]			character_list_;			//!< キャラDataList

	}
}
