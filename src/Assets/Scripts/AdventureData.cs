/*
 * Holds which script the adventure scene plays, which scene follows it, and its playback flags.
 */
namespace Adventure
{
	/// <summary>
	/// アドベンチャーシーンで再生するスクリプトと終了後の遷移先
	/// </summary>
	public class AdventureData
	{
		public string script_name = string.Empty;
		public SceneName next_scene_name = SceneName.UNDEFINED;
		public bool is_voice = true;
		public bool is_test = false;
		public bool is_upper_ui = true;
		public bool is_auto_mode = false;
	}
}
