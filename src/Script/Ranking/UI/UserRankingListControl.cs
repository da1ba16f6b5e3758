/*
 * Fills a UIGrid with pooled UserRankingItem rows for one ranking list and scrolls it to a chosen
 * user. spawnItem keeps the whole server list in ranking_list_ but creates rows only for entries
 * ranked above 0, so item_list_ can be shorter. moveMyRank finds a row by skipping those same
 * entries, which keeps its count in step with item_list_. Awake must create the pool before
 * spawnItem, and despawn returns every row to the pool and clears item_list_.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using System;
using WebClient.API;

namespace Ranking
{
	/// <summary>
	/// ランキングの中身のリスト作成部分
	/// </summary>
	public class UserRankingListControl : MonoBehaviour
	{
		/// <summary>
		/// 最初から利用可能なアイテムリスト
		/// </summary>
		const int scrollable_count_ = 3;

		[SerializeField]
		private UserRankingItem prefab_;

		[SerializeField]
		private UIGrid grid_;

		[SerializeField]
		private UIScrollView scroll_view_;

		/// <summary>
		/// Created in Awake under the prefab component's type name; spawnItem spawns by the
		/// prefab's object name.
		/// </summary>
		private SpawnPool	spawn_pool_			= null;
		/// <summary>
		/// Scroll offset for showing the last row, recomputed on every spawnItem.
		/// </summary>
		private float       bottom_val_         = 0.0f;

		private List<UserRankingItem> item_list_ = new List<UserRankingItem>();
		private List<eventRankingRankListResponse.RankingData> ranking_list_ = new List<eventRankingRankListResponse.RankingData>();

		/// <summary>
		/// ランキングアイテムの作成
		/// </summary>
		public void spawnItem( 
			List<eventRankingRankListResponse.RankingData> in_data_list, 
		RankingDatas.RankingRewardData in_data , int in_ranking_group,
		Action<int,int> in_callback)
		{
			// The list is replaced, but item_list_ is only appended to, so despawn should run
			// before spawning again.
			ranking_list_ = in_data_list;
			for (int i = 0; i < in_data_list.Count; ++i ) 
			{
				// Entries ranked 0 or less get no row; moveMyRank skips them the same way.
				if( in_data_list[ i ].rank <= 0 )
				{
					continue;
				}

				Transform temp_item = spawn_pool_.Spawn( prefab_.name );
				grid_.AddChild( temp_item );
				
				Vector3 temp_position = temp_item.localPosition;
				temp_position.z = -1.0f;
				
				temp_item.localPosition = temp_position;
				temp_item.localScale = Vector3.one;
				
				UserRankingItem temp_ranking_list = temp_item.GetComponent<UserRankingItem>();
				temp_ranking_list.setRankInfo( in_data_list[ i ], in_data.scoreRewardLabel, in_callback );
				temp_ranking_list.setUserRankEnable( false );

				// 自分の位置ならば、ユーザ名を表示する
				if ( in_data.currentGroup == in_ranking_group ) {
					if ( (in_data_list [i].rank == in_data.currentRank)
						&& (in_data_list [i].userId == GameSystem.instance.user_parameter_.user_data_.userId)) {
						temp_ranking_list.setUserRankEnable ( true );
					}
				}

				item_list_.Add( temp_ranking_list );
			}
			
			scroll_view_.ResetPosition();
			// Total row height minus the visible height, adjusted by half the clip offset. 10 rows
			// of 100 give 1000; a panel of 400 with clipOffset.y of -100 leaves 450 visible, so
			// bottom_val_ is 550.
			bottom_val_ = _getItemLengthY() - ( scroll_view_.panel.height - ( scroll_view_.panel.clipOffset.y / 2.0f ) );
		}
		
		/// <summary>
		/// 生成したオブジェクトの削除
		/// </summary>
		public void despawn()
		{
			spawn_pool_.DespawnAll();
			_delete();
		}
		
		public void resetScrollPosition()
		{
			scroll_view_.ResetPosition();
		}
		
		/// <summary>
		/// 該当のユーザまで移動
		/// </summary>
		public void moveMyRank(int in_rank, int in_user_id)
		{
            Debug.Log ("選択した順位 : " + in_rank + "位");
			
			Vector3 target_val = Vector3.zero;
			if( item_list_.Count > 0 ){
				//どのユーザが押されたか計算
				int item_index = -1;
				// item_index counts only spawned rows, so it indexes item_list_ even when some
				// entries were skipped.
				for (int i = 0; i < ranking_list_.Count; ++i){
					//リストに生成されていないデータは飛ばす
					if (ranking_list_ [i].rank <= 0) {
						continue;
					}
					++item_index;
					//同じ順位で他にユーザがいたら　userIDで判別
					if (in_rank == ranking_list_ [i].rank && ranking_list_ [i].userId == in_user_id) {
						//データの前後で位置の計算を行う
						if (item_index == 0) {
							//先頭データ
							target_val = _getItemPosition (item_list_ [0].transform);
						} else if (item_index == ( item_list_.Count - 1 ) ) {
							//最後尾データ
							target_val = _getItemPosition (item_list_ [0].transform);

							//0にすると全部のデータが表示されてしまい縮めなくなる
							if ( item_list_.Count >= 3 ) {
								target_val.y = bottom_val_;
							}
						} else {
							//一番最後ではない場合
							target_val = _getItemPosition (item_list_ [item_index].transform);
							// Moves down by half of the panel height minus the row height, which
							// centres the row. Panel 400 with row 100 moves by 150.
							target_val.y += -( scroll_view_.panel.height - item_list_[ item_index ].getHeight() ) / 2.0f;
						}

						break;
					}
				}

				// If no row matched, target_val stays zero and the view does not move.
				scroll_view_.MoveRelative(target_val);
			}
		}

		/// <summary>
		/// 生成したリストの削除
		/// </summary>
		private void _delete()
		{
			if( item_list_.Count <= 0 )
			{
				return;
			}
			
			// Only forgets the rows; returning them to the pool is done by despawn.
			item_list_.Clear();
		}
		
		/// <summary>
		/// 現在生成しているリストの長さを取得
		/// </summary>
		private float _getItemLengthY()
		{
			// Row height times child count, so it assumes every row is one cell tall.
			return grid_.cellHeight * grid_.GetChildList().Count;
		}
		
		/// <summary>
		/// スクロールの為の位置計算
		/// </summary>
		/// <returns>The item position.</returns>
		/// <param name="in_trans">In trans.</param>
		private Vector3 _getItemPosition( Transform in_trans )
		{
			Vector3 val = in_trans.localPosition;
			// Rows below the first have a negative local y; negating it gives the positive
			// distance used as the scroll offset.
			val.y *= -1.0f;
			
			return val;
		}

		private void Awake()
		{
			// Runs before any spawnItem call, which needs the pool and its prefab pool.
			this.spawn_pool_ = PoolManager.Pools.Create((this.prefab_.GetType().Name));
			this.spawn_pool_.CreatePrefabPool(new PrefabPool(this.prefab_.transform));
		}
	}
}
