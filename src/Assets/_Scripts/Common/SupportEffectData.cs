/*
 * Describes one cheer effect on a target character; in the team window, support_type_ 0 stores a
 * SupportTargetCharacterParameter in param_ and type 1 stores a string array.
 */
using UnityEngine;

public class SupportEffectData
{
	public int support_target_character_id_;
	public int support_type_;
	public object param_;
	
	public class SupportTargetCharacterParameter
	{
		public int before_atk_;
		public int before_def_;
		public int before_agi_;
		public int after_atk_;
		public int after_def_;
		public int after_agi_;
		public int after_plus_atk_;
		public int after_plus_def_;
		public int after_plus_agi_;
	}
}
