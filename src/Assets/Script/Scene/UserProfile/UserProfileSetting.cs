/// <summary>
/// プロフィール画面へ渡すパラメータ(誰のプロフィールか、戻り先)
/// </summary>
public class UserProfileSetting
{
	/// <summary>
	/// 戻り先のシーン
	/// </summary>
	public SceneName scene_name { get; set; }

	/// <summary>
	/// 表示するユーザー(負なら自分)
	/// </summary>
	public int user_id { get; set; }

	/// <summary>
	/// 呼び出し元でのフレンド種別(FriendMainCtrl.FriendType、それ以外は負)
	/// </summary>
	public int friend_type { get; set; }

	/// <summary>
	/// 戻り先のシーンへ返すパラメータ(ランキングから来たときの UserRewardRankingData)
	/// </summary>
	public object return_param { get; set; }

	public UserProfileSetting() : this( SceneName.HomeMenu, -1 )
	{
	}

	public UserProfileSetting( SceneName in_scene_name, int in_user_id, int in_friend_type = -1, object in_return_param = null )
	{
		scene_name = in_scene_name;
		user_id = in_user_id;
		friend_type = in_friend_type;
		return_param = in_return_param;
	}
}
