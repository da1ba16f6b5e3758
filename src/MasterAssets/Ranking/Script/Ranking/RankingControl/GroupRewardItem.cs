/*
 * Shows one rank tier of a group reward list. setRankReward turns a reward id into a row of item
 * icons with count labels in a grid, and setRankParameter writes the rank or rank range for the
 * tier. Tiers covering a single rank use the top-rank label, as do ranges starting at 1; other
 * ranges use the plain range label. When the caller flags the viewer's group and the viewer's rank
 * falls inside the tier, the row switches to the highlight background and shows the own-rank
 * marker.
 */
using UnityEngine;
using System.Collections.Generic;
using Master;
using System;

namespace Ranking
{
	public class GroupRewardItem
        :MonoBehaviour
	{
        // プレハブ
        [SerializeField]
        private GameObject reward_prefab_ = null;

        // 数表示
        [SerializeField]
        private UILabel item_count_label_prefab_ = null;

        // UIグリッド
        [SerializeField]
        private UIGrid grid_ = null;

        [SerializeField]
        private GameObject user_now_rank_ = null;   //自身のランキング表示用、ラベルのsetActiveと一緒に変更する用

        // 表示用スプライト
        [SerializeField]
        private UISprite rank_background_ = null;

        // 順位
        [SerializeField]
        private GameObject top_rank_ = null;

        // 順位範囲
        [SerializeField]
        private UILabel top_rank_range_label_ = null;
        [SerializeField]
        private UILabel rank_range_label_ = null;

        // ランキング背景
        private string[] rank_background_list_ = {
            "rank_group_bg_00",
            "rank_group_bg_01",
        };


        // データセット
        public void setRankReward( int in_reward_id )
        {
            List<MasterRewardData>	reward_data = new List<MasterRewardData>();
            // The master reward entries are copied into a new list, so reversing it below leaves
            // the master data's order unchanged.
            reward_data.AddRange( GameSystem.instance.master_data_service.masterRewards[ in_reward_id ] );
            if( reward_data == null )
            {
                Debug.LogWarning( "報酬が設定されていない" );
                return;
            }
            reward_data.Reverse(); // リストの追加順が違うので、反転


            foreach( var reward_item in reward_data )
            {
                // Null entries are skipped and produce no icon.
                if( reward_item == null )
                {
                    continue;
                }

                //　アイテム数生成
                UILabel	cnt_label = UnityEngine.Object.Instantiate( item_count_label_prefab_ ) as UILabel;
                cnt_label.transform.localPosition = new Vector3( 0.0f, -80.0f, 0.0f );
                cnt_label.depth = 100;
                // A count of 5, for example, shows as "×5"; depth 100 draws the label above
                // lower-depth widgets.
                cnt_label.text = "×" + reward_item.cnt.ToString();

                GameObject item = GameObject.Instantiate( reward_prefab_ ) as GameObject;
                item.transform.localPosition = Vector3.zero;
                // The label is parented under the icon so it moves with the icon when the grid
                // lays out its children.
                cnt_label.transform.SetParent( item.transform );
                grid_.AddChild( item.transform );
                item.transform.localScale = Vector3.one;

                Common.ItemIcon	item_icon = item.GetComponent<Common.ItemIcon>();
                // The reward's type is cast straight to the icon category, so both must use the
                // same numbering.
                item_icon.chanageIcon( (Common.ItemIcon.ItemCategory)reward_item.type, reward_item.itemId );

                item =	null;
            }

            reward_data = null;
        }

        // ランキング順位セット
        public void setRankParameter( int in_now_rank, int in_upper_rank, int in_lower_rank, bool in_is_group )
        {
            string comment_format = string.Empty;
            // The plain background is set first; only _activeUserRankEnable swaps it to the
            // highlight. user_now_rank_ is only ever switched on, never off, in this class.
            rank_background_.spriteName = rank_background_list_[ 0 ];

            // Equal bounds of 3, for example, show "3位" on the top label.
            if( in_upper_rank == in_lower_rank )
            {
                comment_format = "{0}位";
                top_rank_range_label_.text = string.Format( comment_format, in_upper_rank );
                top_rank_.gameObject.SetActive( true );
                rank_range_label_.gameObject.SetActive( false );

                if( in_is_group && in_now_rank == in_upper_rank )
                {
                    _activeUserRankEnable();
                }
            }
            else
            {
                comment_format = "{0}～{1}位";
                // Bounds of 1 and 3 show "1～3位" on the top label, while 4 and 10 show "4～10位" on
                // the range label. With the group flag set and a rank of 7, that second tier is
                // highlighted, since both bounds are inclusive.
                if( in_upper_rank == 1 )
                {  // 1位～X位なら、1位の表示
                    top_rank_range_label_.text = string.Format( comment_format, in_upper_rank, in_lower_rank );
                    top_rank_.gameObject.SetActive( true );
                    rank_range_label_.gameObject.SetActive( false );
                }
                else
                {    // ２位～X位以下
                    rank_range_label_.text = string.Format( comment_format, in_upper_rank, in_lower_rank );
                    rank_range_label_.gameObject.SetActive( true );
                    top_rank_.gameObject.SetActive( false );
                }

                if( in_is_group &&
                    in_now_rank >= in_upper_rank &&
                    in_now_rank <= in_lower_rank )
                {
                    // 酒場表示の順位範囲に自分が入っていたら、自分の順位表示物を表示する
                    _activeUserRankEnable();
                }
            }
        }


        // 自分のランク位置
        private void _activeUserRankEnable()
        {
            //ラベルの背景変更
            rank_background_.spriteName = rank_background_list_[ 1 ];
            //表示物の表示設定
            this.user_now_rank_.SetActive( true );
        }


        //---------------------------------------
        // Unity標準ハンドラ
        //---------------------------------------
        void Awake()
        {
        }
	}
}
