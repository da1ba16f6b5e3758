/*
 * Runs the ranking screen. It builds one tab per ranking group from the first reward entry, plus a
 * damage-ranking tab from the second entry, fills the header with the player's rank and next
 * reward, and loads list pages from the server. Every load goes through _connection, which stores
 * the query in fields and blocks input behind the loading indicator until _requestSuccess or
 * _requestFailure ends it. Before a profile opens, the current query is saved so
 * returnRanking(data) can reload the same page; calling returnRanking() before the first init
 * stops init from loading the first tab.
 */
namespace Ranking.UI
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Master;
	using WebClient;
	using WebClient.API;

	public class TopRankingHeader : MonoBehaviour
	{
		private RankingDatas reward_response_;				//ランキング報酬データ

		private RankingParam ranking_param_;
		/// <summary>
		/// Kept false while init loads the first page, so only later tab changes play the select
		/// sound.
		/// </summary>
		private bool allow_se_;										//SE再生判定
		private bool is_init_;	
		/// <summary>
		/// One-shot flag: when set, the next successful load scrolls to target_rank_ and user_id_
		/// and then clears the flag.
		/// </summary>
		private bool is_push_my_rank_;
		/// <summary>
		/// When this is set before the first init, the first tab is not loaded, which leaves the
		/// load to returnRanking(data).
		/// </summary>
		private bool return_ranking_;
		/// <summary>
		/// 0 means no tab loaded yet, 99 means the damage ranking, and any other value is a ranking
		/// group number.
		/// </summary>
		private int current_idx_;
		private int target_rank_;
		private int user_id_;
		private int event_id_;
		private int ranking_type_;
		private int ranking_group_;
		private int page_;
		
		/// <summary>
		/// Reward entry passed along with each loaded page: rankingRewards[0] for group tabs and
		/// rankingRewards[1] for the damage tab.
		/// </summary>
		private RankingDatas.RankingRewardData ranking_reward_data_ = new RankingDatas.RankingRewardData();
		private string[] tab_name_list_ = new string[]{"ロイヤル\nクラス" , "ノーブル\nクラス" , "コモンクラス"};

		[SerializeField] HeaderInformation headerInformation;
		[SerializeField] TabController       tab_ctrl;				//タブ制御クラス
		[SerializeField] UserRankingListControl		user_ranking_list_ctrl;	//ランキング一覧制御クラス

		/// <summary>
		/// ランキング初期化
		/// </summary>
		/// <param name="in_reward_data">Ranking/event_ranking_index API結果</param>
		/// <param name="in_ranking_param">Ranking/event_ranking_index API結果</param>
		public void init(RankingDatas in_reward_data, RankingParam in_ranking_param)
		{
			// Only the first call builds tabs, since tab entries are appended to the tab
			// controller's list; later calls just reopen the first tab.
			allow_se_ = false;
			reward_response_ = in_reward_data;
			ranking_param_ = in_ranking_param;
			if(is_init_ == false){
				_tabSetting();
				is_init_ = true;
			}
			else{
				_initRanking();
			}
		}

		public void setEnable(bool in_enabled){
			user_ranking_list_ctrl.gameObject.SetActive(in_enabled);
		}

		public void returnRanking(){
			return_ranking_ = true;
		}

		/// <summary>
		/// 上位ランキング表示
		/// </summary>
		public void pushTopRank(){
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
			// At page 0 the top is already loaded, so only the scroll position resets; otherwise
			// the list is cleared and page 0 of the same group is requested.
			if(page_ == 0){
				user_ranking_list_ctrl.resetScrollPosition();
			}
			else{
				GameSystem.instance.input_service.isInputEnable = false;
				user_ranking_list_ctrl.resetScrollPosition();
				user_ranking_list_ctrl.despawn();
				_connection(event_id_,ranking_type_,ranking_group_,0);
			}
		}

		/// <summary>
		/// 自分のランキング位置へジャンプ
		/// </summary>
		public void pushMyRank(){
			GameSystem.instance.input_service.isInputEnable = false;
			user_ranking_list_ctrl.resetScrollPosition();
			user_ranking_list_ctrl.despawn();
			int tab = reward_response_.rankingRewards[0].currentGroup;
			int rank = reward_response_.rankingRewards[0].currentRank;
			// On the damage tab the player's group and rank come from the second reward entry; on
			// any other tab they come from the first.
			if(current_idx_ == 99){
				tab = reward_response_.rankingRewards[1].currentGroup;
				rank = reward_response_.rankingRewards[1].currentRank;
			}
			// Pages count from 0 at 100 ranks each. Rank 250 gives page 2, and rank 101 gives page
			// 1. Rank 100 gives 1, which then drops to 0 because 100 is a multiple of 100.
			int page = Mathf.FloorToInt(rank / 100);
			if(rank % 100 == 0){
				if(page > 0){
					page -= 1;
				}
			}
			else if(page < 0){
				page = 0;
			}
			GameSystem.instance.cri_manager.PlaySE("common_se","select");
			// The damage tab sits after all the group tabs, so its tab index equals the group
			// count; a group tab is opened at its group number minus 1.
			if(current_idx_ == 99){
				tab_ctrl.InitializeOpenTab(reward_response_.rankingRewards[0].rankRewards.Count);
			}
			else{
				tab_ctrl.InitializeOpenTab(tab-1);
				current_idx_ = tab;
			}
			is_push_my_rank_  =true;
			user_id_ = GameSystem.instance.user_parameter_.user_data_.userId;
			target_rank_ = rank;
			_connection(event_id_,ranking_type_,tab,page);
		}

		/// <summary>
		/// 戻ってきた時の復帰処理
		/// </summary>
		/// <param name="in_data">ユーザーランキングデータ</param>
		public void returnRanking(UserRewardRankingData in_data){
			// The saved query counts as the damage ranking when its type matches the second
			// entry's type; with a single entry it never does.
			bool is_damage = reward_response_.rankingRewards.Count > 1 && in_data.ranking_type_ == reward_response_.rankingRewards[1].rankingType;
			if(is_damage){
				tab_ctrl.InitializeOpenTab(reward_response_.rankingRewards[0].rankRewards.Count);
				current_idx_ = 99;
				ranking_reward_data_ = reward_response_.rankingRewards[1];
				headerInformation.Set(_getDamageRankingPageData().headerData);
			}
			else{
				tab_ctrl.InitializeOpenTab(in_data.ranking_group_-1);
				current_idx_ = in_data.ranking_group_;
				ranking_reward_data_ = reward_response_.rankingRewards[0];
				headerInformation.Set(_getUserRankingPageData().headerData);
			}
			user_id_ = in_data.user_id_;
			target_rank_ = in_data.rank_;
			is_push_my_rank_ = true;
			// Reloads the exact page saved by _showUserData, then, through is_push_my_rank_,
			// scrolls to the viewed user's row.
			_connection(in_data.event_id_,in_data.ranking_type_,in_data.ranking_group_,in_data.page_);
			allow_se_ = true;
		}

		/// <summary>
		/// ランキング初期化
		/// </summary>
		private void _initRanking()
		{
			// Resetting to 0 makes the following _changePage(1) differ from current_idx_, so group
			// 1 (tab 0) always loads.
			current_idx_ = 0;
			tab_ctrl.InitializeOpenTab(0);
			_changePage(1);
			allow_se_ = true;
		}

		/// <summary>
		/// タブ情報を作成
		/// </summary>
		private void _tabSetting(){
			// Each group tab's callback captures its own rankingGroup, and _changePage then reads
			// rankRewards[group - 1], so group numbers are expected to run 1, 2, 3 in list order.
			for(int i=0;i<reward_response_.rankingRewards[0].rankRewards.Count;i++){
				RankingDatas.GroupRankingReward data = reward_response_.rankingRewards[0].rankRewards[i];
				int pageIndex = data.rankingGroup;
				string tab_label = data.tabLabel;
				// An empty label falls back to the caption at the same position, and each "[n]" in
				// a label becomes a line break.
				if(string.IsNullOrEmpty(tab_label)){
					tab_label = tab_name_list_[i];
				}
				else if(tab_label.IndexOf("[n]") >= 0){
					string tmp = tab_label;
					tab_label = tmp.Replace("[n]","\n");
				}
				tab_ctrl.tab_setting_list_.Add(new KeyValuePair<string,Action>(tab_label,()=> {
					_changePage(pageIndex);
				}));
			}

			// The damage tab is added only when a second entry exists and holds at least one
			// group; its callback always passes 99.
			if(reward_response_.rankingRewards.Count > 1 && reward_response_.rankingRewards[1].rankRewards.Count > 0)
			{
				//ダメージランキング
				RankingDatas.GroupRankingReward data = reward_response_.rankingRewards[1].rankRewards[0];
				{
					string tab_label = data.tabLabel;
					if(string.IsNullOrEmpty(tab_label)){
						tab_label = "ダメージ\nランキング";
					}
					else if(tab_label.IndexOf("[n]") >= 0){
						string tmp = tab_label;
						tab_label = tmp.Replace("[n]","\n");
					}
					tab_ctrl.tab_setting_list_.Add(new KeyValuePair<string,Action>(tab_label,()=> {
						_changePage(99);
					}));
				}
			}
			tab_ctrl.CreateTab(TabController.TabType.Vertical, 10);
			// The first tab is loaded here unless a return restore is pending.
			if(return_ranking_ == false){
				_initRanking();
			}
		}

		/// <summary>
		/// ページ切り替え
		/// </summary>
		/// <param name="in_idx">タブ番号</param>
		private void _changePage(int in_idx)
		{
			// Choosing the tab already shown does nothing, so no request is repeated.
			if(current_idx_ != in_idx){
				current_idx_ = in_idx;
				if(allow_se_){
					GameSystem.instance.cri_manager.PlaySE("common_se", "select");
				}
				user_ranking_list_ctrl.despawn();
				user_ranking_list_ctrl.resetScrollPosition();
				// The damage tab loads page 0 of its first group, and a group tab loads page 0 of
				// group in_idx.
				if(in_idx == 99){
					//ダメージランキング
					headerInformation.Set(_getDamageRankingPageData().headerData);
					ranking_reward_data_ = reward_response_.rankingRewards[1];
					_connection(reward_response_.eventId,ranking_reward_data_.rankingType,ranking_reward_data_.rankRewards[0].rankingGroup,0);
				}
				else{
					headerInformation.Set(_getUserRankingPageData().headerData);
					ranking_reward_data_ = reward_response_.rankingRewards[0];
					_connection(reward_response_.eventId,ranking_reward_data_.rankingType,ranking_reward_data_.rankRewards[in_idx-1].rankingGroup,0);
				}
			}
		}

		/// <summary>
		/// ユーザーのプロフィールを表示する
		/// </summary>
		/// <param name="in_user_id">ユーザーID</param>
		/// <param name="in_rank">ランキング</param>
		private void _showUserData(int in_user_id,int in_rank)
		{
			GameSystem.instance.input_service.isInputEnable = false;
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");

			//世界ランキング画面に戻る時用のデータ
			UserRewardRankingData data = new UserRewardRankingData ();
			// Snapshot of the query behind the current list plus the tapped user and rank, which
			// returnRanking(data) later uses to reload this page.
			data.event_id_ = event_id_;
			data.ranking_type_ = ranking_type_;
			data.ranking_group_ = ranking_group_;
			data.page_ = page_;
			data.user_id_ = in_user_id;
			data.rank_ = in_rank;
			data.ranking_param_ = ranking_param_;

			//プロフィール画面に報酬情報を渡す
			UserProfileSetting setting = new UserProfileSetting (SceneName.Ranking2, in_user_id, 4, data);
			GameSystem.instance.scene_manager.NextScene (SceneName.UserProfile, null, setting);
		}
		
		/// <summary>
		/// ユーザーランキングに必要な情報を更新
		/// </summary>
		/// <returns>ヘッダーに渡す表示データ</returns>
		private PageData _getUserRankingPageData()
		{
			RankingDatas.RankingRewardData current = reward_response_.rankingRewards[0];
			PageData pageData = new PageData();
			pageData.tabLabel = "ランキング報酬";

			const string defaultRewardScore = "-";
			const string defaultNextReward = "-";
			const string defaultSubScore = "-";
			const string defaultRank = "ランク外";
			const string defaultScore = "-";
			var nextRewardScore = defaultRewardScore;
			var nextReward = defaultNextReward;
			var subScore = defaultSubScore;
			var rank = defaultRank;
			var score = defaultScore;

			// Each value keeps its "-" default (for rank, "ランク外") unless its check passes.
			if(current.nextRewardScore > 0)
			{
				nextRewardScore = current.nextRewardScore.ToString();
			}
			if(current.nextRewardRank > 0)
			{
				nextReward = current.nextRewardRank.ToString() + "位";
			}
			// Points still needed: with a next reward at 5000 and a current score of 3200, the
			// header shows "(あと 1800P)". A score already past the reward gives a negative
			// difference and shows "-", while exactly 0 shows "0".
			var nextRewardLimitScore = current.nextRewardScore - current.currentScore;
			if(nextRewardLimitScore >= 0)
			{
				subScore = nextRewardLimitScore.ToString();
			}
			if (current.currentRank > 0) {
				rank = current.currentRank.ToString() + "位";
			}
			if(current.currentScore >= 0)
			{
				score = current.currentScore.ToString();
			}

			var scoreRewardLabel = current.scoreRewardLabel;
			// An empty label or the text "Score Reward" is replaced by "スコア".
			if (string.IsNullOrEmpty(scoreRewardLabel) || string.Equals(scoreRewardLabel, "Score Reward")) {
				scoreRewardLabel = "スコア";
			}
			
			pageData.headerData = new HeaderInformation.Data(
					"現在の順位", 
					rank, 
					string.Format("{0}  {1}P", scoreRewardLabel, score),
					"次の報酬", 
					nextReward, 
					string.Format("{0}  {1}P", scoreRewardLabel, nextRewardScore), 
					string.Format("(あと {0}P)", subScore
				)
			);
			
			return pageData;
		}
		
		/// <summary>
		/// ダメージランキング用の表示情報
		/// </summary>
		/// <returns>ヘッダーに渡す表示データ</returns>
		private PageData _getDamageRankingPageData()
		{
			RankingDatas.RankingRewardData current = reward_response_.rankingRewards[1];
			PageData pageData = new PageData();
			pageData.tabLabel = "ダメージランキング報酬";

			const string defaultRewardScore = "-";
			const string defaultNextReward = "-";
			const string defaultSubScore = "-";
			const string defaultRank = "ランク外";
			var nextRewardScore = defaultRewardScore;
			var nextReward = defaultNextReward;
			var subScore = defaultSubScore;
			var rank = defaultRank;

			if(current.nextRewardScore > 0)
			{
				nextRewardScore = current.nextRewardScore.ToString();
			}
			if(current.nextRewardRank > 0)
			{
				nextReward = current.nextRewardRank.ToString() + "位";
			}
			var nextRewardLimitScore = current.nextRewardScore - current.currentScore;
			// Unlike the user ranking, a difference of exactly 0 shows "-" here.
			if(nextRewardLimitScore > 0)
			{
				subScore = nextRewardLimitScore.ToString();
			}
			if (current.currentRank > 0) {
				rank = current.currentRank.ToString() + "位";
			}

			var scoreRewardLabel = current.scoreRewardLabel;
			if (string.IsNullOrEmpty(scoreRewardLabel) || string.Equals(scoreRewardLabel, "Score Reward")) {
				scoreRewardLabel = "スコア";
			}

			// Damage values carry no "P" suffix, and currentScore is printed even when negative.
			pageData.headerData = new HeaderInformation.Data(
					"現在の順位", 
					rank, 
					scoreRewardLabel + "  " + current.currentScore.ToString(),
					"次の報酬", 
					nextReward, 
					scoreRewardLabel + "  " + nextRewardScore, 
					"(あと " + subScore + ")"
			);
	
			return pageData;
		}
		
		#region コネクション
		/// <summary>
		/// ランキング一覧情報取得
		/// </summary>
		/// <param name="in_event_id">イベントID</param>
		/// <param name="in_ranking_type">ランキングタイプ</param>
		/// <param name="in_ranking_group">ランキンググループ</param>
		/// <param name="in_page">ページ</param>
		private void _connection(int in_event_id,int in_ranking_type,int in_ranking_group,int in_page){
			// The query is kept in fields so retries, the top-rank and my-rank buttons and the
			// profile snapshot can rebuild it.
			event_id_ = in_event_id;
			ranking_type_ = in_ranking_type;
			ranking_group_ = in_ranking_group;
			page_ = in_page;
			GameSystem.instance.input_service.isInputEnable = false;
			GameSystem.instance.loading_indicator.SetActive(true);
			eventRankingRankListAPI api = new eventRankingRankListAPI ();
			api.success_handler = new APIRequest<eventRankingRankListResponse>.SuccessHandle (_requestSuccess);
			api.failure_handler = new APIRequest<eventRankingRankListResponse>.FailureHandle(_requestFailure);
			api.Request(in_event_id,in_ranking_type,in_ranking_group,in_page);
		}
		
		/// <summary>
		/// API読み込み完了時
		/// </summary>
		/// <param name="in_response">API結果</param>
		private void _requestSuccess(eventRankingRankListResponse in_response)
		{
			// The list uses ranking_reward_data_ and ranking_group_ as they were set before the
			// request, and _showUserData becomes each row's tap handler.
			user_ranking_list_ctrl.spawnItem(in_response.list,ranking_reward_data_,ranking_group_,_showUserData);
			if(is_push_my_rank_){
				user_ranking_list_ctrl.moveMyRank(target_rank_,user_id_);
				is_push_my_rank_ = false;
			}
			GameSystem.instance.loading_indicator.SetActive(false);
			GameSystem.instance.input_service.isInputEnable = true;
			return;
		}
		
		/// <summary>
		/// API読み込み失敗時
		/// </summary>
		/// <param name="in_error">エラー内容</param>
		private void _requestFailure(ErrorClass in_error)
		{
			GameSystem.instance.loading_indicator.SetActive(false);
			GameSystem.instance.input_service.isInputEnable = true;
			GameSystem.instance.error_window.Open(in_error, false, true, _errorCallback);
			return;
		}

		/// <summary>
		/// エラー画面コールバック
		/// </summary>
		/// <param name="in_result">成功結果</param>
		private void _errorCallback(bool in_result)
		{
			// Retries the last stored query whatever in_result is, blocking input again first.
			GameSystem.instance.input_service.isInputEnable = false;
			_connection(event_id_,ranking_type_,ranking_group_,page_);
		}
		#endregion
	}
}
