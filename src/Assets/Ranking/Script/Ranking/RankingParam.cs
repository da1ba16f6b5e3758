/// <summary>
/// ランキング(Ranking2)シーンに渡すパラメータ
/// </summary>
public class RankingParam
{
	public int eventId;
	public string bgName;
	/// <summary>
	/// 戻るボタンで戻るシーンとそのパラメータ
	/// </summary>
	public SceneName previousScene;
	public object previousSceneParam;
}
