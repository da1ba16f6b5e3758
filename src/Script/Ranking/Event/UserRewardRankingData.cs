/// <summary>
/// ランキングタブ情報（引き継ぎ用）
/// </summary>
public class UserRewardRankingData
{
	/// <summary>
	/// Plain data holder with no methods; every field is public and defaults to null or zero.
	/// </summary>
	public RankingParam ranking_param_ = null;
	//イベントID（グルバトのみ）
	public int event_id_ = 0;
	public int ranking_type_ = 0;
	public int ranking_group_ = 0;
	public int page_;
	public int user_id_;
	public int rank_;
}
