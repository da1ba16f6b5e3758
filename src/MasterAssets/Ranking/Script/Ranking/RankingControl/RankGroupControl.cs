/*
 * Lists the group reward blocks of a ranking. Awake creates a spawn pool for the block prefab.
 * createItem spawns one GroupRewardListItem per rankRewards entry, passes it the user's current
 * rank and group, and keeps it for setEnable. The data's comment is stored and shown in the
 * announce balloon. setEnable shows or hides all blocks together and shows the balloon only when
 * that comment is not empty.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

namespace Ranking
{
	public class RankGroupControl
        : MonoBehaviour
	{
        // アイテムプレハブ
        [SerializeField]
        private GameObject prefab_ = null;

        //設置用Grid
        [SerializeField]
        private UIGrid grid_ = null;

        //コメント表示
        [SerializeField]
        private UI.AnnounceBalloon announce_ = null;


        // Prefabのスポーンプール
        private SpawnPool spawn_pool_ = null;

        //リストを持っておく
        private List<GroupRewardListItem> group_reward_list_item_ = new List<GroupRewardListItem>();

        //ランキングコメント
        private string comment_ = string.Empty;



        // 配下ランキング報酬データセット
        public void createItem( RankingDatas.RankingRewardData in_data )
        {
            // アイテム設置
            for( int i = 0; i < in_data.rankRewards.Count; ++i )
            {
                // Spawned by prefab name from the pool made in Awake, so Awake must have run
                // first.
                Transform item =	this.spawn_pool_.Spawn( prefab_.name );
                this.grid_.AddChild( item );
                item.localScale = Vector3.one;

                {
                    // スクリプト取得
                    GroupRewardListItem group_list_item = item.GetComponent<GroupRewardListItem>();
                    group_list_item.createItem(
                        in_data.currentRank,
                        in_data.currentGroup,
                        in_data.rankRewards[ i ].rankingGroup,
                        in_data.rankRewards[ i ]
                    );  //データを渡して、生成させる

                    // Kept so setEnable can toggle every spawned block.
                    group_reward_list_item_.Add( group_list_item ); // リストに格納しておく
                }
            }

            // コメント格納
            this.comment_ = in_data.comment;
            this.announce_.setActiveLabel( this.comment_ );
        }

        //配下にいる場合の表示非表示制御
        public void setEnable( bool in_enabled )
        {
            foreach( GroupRewardListItem item in this.group_reward_list_item_ )
            { item.gameObject.SetActive( in_enabled ); }

            if( !string.IsNullOrEmpty( this.comment_ ) )
            {
                this.announce_.setEnable( in_enabled );
            }
            else
            {
                this.announce_.setEnable( false );
            }
        }


        //---------------------------------------
        // Unity標準ハンドラ
        //---------------------------------------
        void Awake()
        {
            //スポーンプールにアイテム入れておく
            this.spawn_pool_ = PoolManager.Pools.Create( this.prefab_.GetType().Name );
            // The pool is named after the prefab object's runtime type name, and it registers the
            // prefab's transform so Spawn can find it by name.
            this.spawn_pool_.CreatePrefabPool( new PrefabPool( this.prefab_.transform ) );
        }
	}
}
