using UnityEngine;
using System.Collections.Generic;

/**
 * API返りのデータクラス
 */
public class RankingDatas
{
	//NOTE:通信データの生成に必要な情報なので、pubric宣言
	// イベントID
	public int eventId;


	// 更新日時
	public string modified;


	// 個人ランキング報酬情報
	public List<RankingRewardData> rankingRewards;


	// ギルド組数報酬情報
	public GuildReward guildReward;


	//ギルド戦報酬情報
	public GuildReward newGvgReward;


	// 宝箱報酬情報
	public TreasureReward treasureRewardId;


	// スコア報酬情報
	public ScoreRewardId scoreRewardId;


	// ランキング報酬
	public class RankingRewardData
	{
		// 種類
		//NOTE：0:宝ランキング 1:レイドランキング 2:クラウンランキング 3:デュエルランキング
		public int rankingType;


		// 配下グループ
		public int currentGroup;


		// 現在の順位
		public int currentRank;


		// 現在のスコア
		public int currentScore;


		// 次の報酬順位
		public int nextRewardRank;


		// 次の報酬スコア
		public int nextRewardScore;


		// 配下のコメント
		public string comment;


		// スコア報酬情報
		//配下にいる場合に表示
		public List<RewardData> scoreRewards;


		// スコア報酬ラベル
		public string scoreRewardLabel;


		// ランキング報酬情報
		public List<GroupRankingReward> rankRewards;


		// ランキング報酬ラベル
		public string rankingRewardLabel;
	}


	// ギルド報酬
	public class GuildReward
	{
		public int userGuildId;

		// 配下のコメント
		public string comment;

		// 酒場の情報
		public List<GuildData> guilds;

		// 報酬リスト
		public List<RewardData> rewards;
	}


	// ギルド情報
	//NOTE:ギルドランキング用のリスト内要素
	public class GuildData
	{
		public int id;

		public int score;

		public int rankingNum;

		public string name;
	}


	// 宝箱報酬
	public class TreasureReward
	{
		//スコア
		public long score;

		//コメント
		public string comment;
		
		//リワード 
		public List<RewardData> rewards;
	}


	// ランキング報酬
	public class GroupRankingReward
	{
		// 配下種類
		public int rankingGroup;


		// 配下タブ表示
		public string tabLabel;


		// 報酬情報
		public List<RewardData> rewards;
	}


	// 報酬情報
	public class RewardData
    {
        //順位
        public int classRank;
		
		// スコア
		public int limitValue;
		
		// 報酬ID
		public int rewardId;
	}


	// 報酬スコア
	public class ScoreRewardId
	{
		// ユーザーのスコア
		public int userScore;


		// ユーザーのスコアに対応した報酬
		public RewardDatas rewardData;


		// ワード
		public string word;
	}

	// 報酬スコアで使うユーザーのスコアに対応した報酬
	public class RewardDatas
	{
		// 報酬
		public int masterRewardId;

		// スコア区切り
		public long limitValue;

		public int classRank;
	}
}
