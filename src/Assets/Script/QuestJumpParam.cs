/// <summary>
/// クエストジャンプ時のパラメータの受け渡しクラス.
/// </summary>
public class QuestJumpParam {
	public int			quest_type_ ;
	public bool			is_jump_raid_help_ ;

	/// <summary>
	/// Leaves both fields at zero and false until the caller sets them.
	/// </summary>
	public QuestJumpParam() {
	}
}
