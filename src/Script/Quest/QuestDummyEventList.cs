/*
 * A Unity asset, created from the asset menu, that holds an editable list of QuestDummyData
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quest {
	[CreateAssetMenu(menuName = "ScriptableObject/Quest/QuestDummyEventList")]
	public class QuestDummyEventList : ScriptableObject {
		public List<Quest.QuestDummyData> event_list_ = new List<Quest.QuestDummyData>();
	}
}
