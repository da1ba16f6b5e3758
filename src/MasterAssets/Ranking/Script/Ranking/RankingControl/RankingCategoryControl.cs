/*
 * Switches the two ranking screen tabs so exactly one of them, the ranking view or the reward
 * list, is marked active.
 */
using UnityEngine;

namespace  Ranking
{
	public class RankingCategoryControl
	        : MonoBehaviour
	{
		//メインカテゴリー
		[SerializeField]
		RankingCategoryItem ranking_;	//画面であってランキングではない
		[SerializeField]
		RankingCategoryItem reward_;	//報酬一覧

		public void changeActiveRanking()
		{
			ranking_.setActive( true );		//ランキング選択時
			reward_.setActive( false );
		}
		public void changeActiveReward()
		{
			ranking_.setActive( false );
			reward_.setActive( true );		//報酬一覧選択時
		}

	}
}
