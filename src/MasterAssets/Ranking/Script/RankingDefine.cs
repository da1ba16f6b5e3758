using UnityEngine;

/**
 *	定数の管理クラス
 */
public class RankingDefine
{
	//ランキングタイプ
	public enum Ranking_Type
	{
		Treasure_Chest,	//宝箱
		Raid,			//遺跡
		Tower,			//クラウン
		GvG,			//ギルド戦
	}

	//報酬タイプ
	public enum Remuneration_Type
	{
		Rank,
		Score,
		Upgrade,
		Guild,
	}
}
