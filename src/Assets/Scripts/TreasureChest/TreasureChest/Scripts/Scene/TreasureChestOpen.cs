/*
 * ScriptableObject asset, creatable from the editor's asset menu, holding a list of treasure box
 * response entries.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.API;
using WebClient.Struct;
using Common;

namespace TreasureChestOpen
{
	[CreateAssetMenu(fileName = "QuestOpenTreasureBoxDummyData", menuName = "ScriptableObject/TreasureChestOpen/QuestOpenTreasureBoxDummyData")]
	public class QuestOpenTreasureBoxDummyData : ScriptableObject
	{
		public List<questOpenTreasureBoxRespons.TreasureBox> treasure_list_;
	}
}
