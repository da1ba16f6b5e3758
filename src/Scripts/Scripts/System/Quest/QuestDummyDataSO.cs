/*
 * Serializable data for a dummy quest setup, editable as a Unity asset: AP with recovery time,
 * experience, consumption, step range and an event.
 */
using UnityEngine;

namespace Quest {
	/// <summary>
	/// A max and current pair for experience.
	/// </summary>
	[System.Serializable]
	public class Exp {
		public int max;
		public int current;
	}

	[System.Serializable]
	public class StaminaTime {
		public int max;
		public int current;
		public long time;	// 24時間とか
	}

	[CreateAssetMenu(menuName = "ScriptableObject/Quest/SampleScriptableObject")]
	public class QuestDummyData : ScriptableObject {
		public Quest.StaminaTime ap;
		public Quest.Exp exp;
		public int consumption_ap;
		public int consumption_xp;
		public int step_count;
		public int step_start;
		public int step_end;
		public EventType event_type;
		public string event_param;

		public string script_name;
	}
}
