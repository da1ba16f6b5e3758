/*
 * Builds one rank group block: it sets the group's icon and name, then creates one GroupRewardItem
 * per reward tier in the group's grid. Tier r covers ranks from the previous tier's limitValue + 1
 * up to its own limitValue, and the first tier starts at 1. Limits of 1, 3 and 10 therefore give
 * 1位, 2～3位 and 4～10位. Highlighting is only allowed in the block whose rankingGroup equals the
 * user's group.
 */
using UnityEngine;

namespace Ranking
{
	public class GroupRewardListItem
        : MonoBehaviour
	{
        // プレハブ
        [SerializeField]
        private GroupRewardItem item_prefab_ = null;

        // UIグリッド
        [SerializeField]
        private UIGrid grid_ = null;

        [SerializeField]
        private UISprite group_icon_ = null;    //グループごとの色をスプライトで変化させる
        [SerializeField]
        private UILabel group_label_ = null;    //グループ名表示


        // ランク汎用アイコン
        private string[] group_sprite_list_ = {
            "rank_group_name_00",
            "rank_group_name_01",
            "rank_group_name_02"
        };    //グループごとの表示

        /// <summary>
        /// Fallback names, indexed the same way as group_sprite_list_, used when the data has no
        /// tab label.
        /// </summary>
        private string[] group_name_list_ = {
            "ロイヤルクラス",
            "ノーブルクラス",
            "コモンクラス"
        };    //グループごとの表示


        // アイテム生成
        public void createItem( int in_user_rank,
            int in_user_rank_group,
            int in_group_type,
            RankingDatas.GroupRankingReward in_data )
        {
			// Group types index three-entry arrays 1-based, so valid values run from 1 to 3.
			if( in_group_type <= 0 )
			{	// 不正な値なら先頭のグループ扱い
				in_group_type = 1;
			}
            //グループマーククラス
            this.group_icon_.spriteName = this.group_sprite_list_[ in_group_type - 1 ]; //マークを入れ替える

            //グループラベル
            string group_tab_label = in_data.tabLabel;
            if( string.IsNullOrEmpty( group_tab_label ) )           group_label_.text = group_name_list_[ in_group_type - 1 ]; //テキストを入れ替える
            else
            {
                // Every "[n]" marker is removed from the label before display, so "A[n]B" becomes
                // "AB".
                if( group_tab_label.IndexOf( "[n]" ) >= 0 )
                {
                    string old_str = group_tab_label;
                    group_tab_label = old_str.Replace( "[n]", string.Empty );
                }
                group_label_.text = group_tab_label;
            }

            for( int r = 0; r < in_data.rewards.Count; ++r )
            {
                GroupRewardItem item =	Instantiate( item_prefab_ ) as GroupRewardItem;
                item.transform.localPosition = Vector3.zero;
                grid_.AddChild( item.gameObject.transform );
                item.transform.localScale = Vector3.one;

                // item内にはここでデータセット
                // 以下の内容を
                // 報酬ID
                item.setRankReward( in_data.rewards[ r ].rewardId );

                // ユーザーランク
                // 下限
                // 上限
                // を元に、順位 or 順位範囲を設定する
                int min_rank = 1; //無印指定ならユーザーの順位に関係なく1位スタートにしておく
                // Tier ranges are built from the previous entry, so rewards must be ordered by
                // rising limitValue.
                if( r > 0 ) min_rank = in_data.rewards[ r - 1 ].limitValue + 1;

                bool is_group_item = in_data.rankingGroup == in_user_rank_group;    //この配下にいるのか
                item.setRankParameter( in_user_rank, min_rank, in_data.rewards[ r ].limitValue, is_group_item );
            }
        }
	}
}
