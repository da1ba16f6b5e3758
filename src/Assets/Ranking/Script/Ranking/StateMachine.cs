/*
 * Runs the ranking screen. Start reads the scene parameter: a UserRewardRankingData when coming
 * back from a user profile, or a RankingParam for a fresh entry. If no RankingParam results, the
 * screen goes back to HomeMenu. Otherwise, with input off, it enters APIState, which fetches
 * reward data and hands it to SetResponseData; LoadState then waits for LoadCoroutine and opens
 * one of two tabs. pushRewardList and pushUserRankingList switch between the reward list and the
 * user ranking view, and each does nothing if its tab is already shown. Select sounds play only
 * after allowPushSE, so the first tab LoadState opens stays silent, and OnDestroy turns input back
 * on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Ranking.States;
using Ranking.UI;
using WebClient.API;

namespace Ranking
{
	/// <summary>
	/// Ranking state machine.
	/// </summary>
	public class StateMachine : StateMachineBase<StateMachine>
	{
        [SerializeField]
        private Top rankingTop = null;

        /// <summary>
        /// Filled in Start and read by APIState for the event id and by both tab views.
        /// </summary>
        [System.NonSerialized]
        public RankingParam rankingParamData = null;

        [SerializeField]
        TopRankingHeader rankingTopHeader = null;

        [SerializeField]
        RankingCategoryControl	ranking_category_ctrl_ = null;

        // 表示タブ
        public enum ViewType
        {
            NONE,
            REWARD,
            RANKING,
        };
        /// <summary>
        /// Current tab. It stays NONE until LoadState opens the first one, so the first push call
        /// always goes through.
        /// </summary>
        ViewType	view_type_ = ViewType.NONE;

        //NOTE:報酬のデータ
        RankingDatas	reward_response_ = null;

        // シーン遷移で返ってくるもの（ユーザープロフィールから）
        UserRewardRankingData	user_reward_ranking_data_ = null;

        // SE許可（タブ切り替えのとき用に状態を制御）
        bool	allow_se_ = false;

        /// <summary>
        /// 開始.
        /// </summary>
		protected override void Start()
		{
            //前回のシーンからのデータ取得
            object temp = GameSystem.instance.scene_manager.GetParameter<object>();

            // Viewタイプを識別
            if( temp as UserRewardRankingData != null )
            {
                // Copies the ranking parameters carried by the returned profile data so the
                // request and views use the earlier selection.
                user_reward_ranking_data_ = temp as UserRewardRankingData;

                // 前のシーン設定をコピー
                rankingParamData 	= user_reward_ranking_data_.ranking_param_;

                // こちらの表示をセットアップしておく
                rankingTopHeader.returnRanking();
            }
            else
            {
                // 新規指定
                rankingParamData 	= GameSystem.instance.scene_manager.GetParameter<RankingParam>();
            }
            

            // もしデータがなければ、返す
            if( rankingParamData == null )
            {
                // Without parameters the screen cannot request data, so it leaves for HomeMenu
                // before input is disabled or any state starts.
                GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
                return;
            }


            // 入力止める
            GameSystem.instance.input_service.isInputEnable	= false;

            // ステート
			SetState<States.APIState>();
        }


        /// <summary>
        /// レスポンスデータ格納
        /// </summary>
        /// <param name="response">Response.</param>
        public void SetResponseData( RankingDatas response )
        {
            // Kept for pushUserRankingList, which passes it to the header.
            reward_response_ = response;
            rankingTop.SetData( rankingParamData, response );
        }


        /// <summary>
        /// データロード処理
        /// </summary>
        /// <returns>The coroutine.</returns>
        public IEnumerator LoadCoroutine()
        {
            return rankingTop.LoadCoroutine();
        }


        /// <summary>
        /// 直接報酬リストタブ表示
        /// </summary>
        public void pushRewardList()
        {
            // Repeated taps on the active tab do nothing, and no sound plays.
            if( this.view_type_ == ViewType.REWARD ) return;  //すでに表示中ならreturn


            // タイプ設定
            this.view_type_ = ViewType.REWARD;

            _playSelectSE();

            rankingTop.SetEnable( true );
            rankingTopHeader.setEnable( false );

            // Needs reward data, so this must run after SetResponseData; APIState calls that
            // before LoadState starts.
            rankingTop.InitTab();	//カテゴリタブ初期化、reward_response_要

            //カテゴリーのアクティブ状態変更
            ranking_category_ctrl_.changeActiveReward();
        }


        /// <summary>
        /// ユーザー単体のランキング表示
        /// </summary>
        public void pushUserRankingList()
        {
            if( this.view_type_ == ViewType.RANKING ) return;  //すでに表示中ならreturn


            // タイプ設定
            this.view_type_ = ViewType.RANKING;

            // 消しておく
            GameSystem.instance.input_service.isInputEnable = false;


            // SE
            _playSelectSE();

            // Input is switched off for this view change. On the return-from-profile path,
            // LoadState turns it back on after returnRanking.
            this.rankingTop.SetEnable( false );
            this.rankingTopHeader.setEnable( true );
            this.rankingTopHeader.init( this.reward_response_, this.rankingParamData );
			
			//カテゴリーのアクティブ状態変更
			this.ranking_category_ctrl_.changeActiveRanking();
        }


        /// <summary>
        /// ユーザープロフィールから戻った時のランキング表示復帰
        /// </summary>
        public void returnRanking()
        {
            // Meaningful only on the return path, since user_reward_ranking_data_ is null
            // otherwise.
            rankingTopHeader.returnRanking( user_reward_ranking_data_ );
        }


        /// <summary>
        /// SE許可
        /// </summary>
        public void allowPushSE()
        {
            allow_se_ = true;
        }


        /// <summary>
        /// 戻ってくるべきかどうか
        /// </summary>
        /// <returns><c>true</c>, if return user profile was gotten, <c>false</c> otherwise.</returns>
        public bool	getReturnUserProfile()
        {
            // True only when Start received a UserRewardRankingData.
            if( user_reward_ranking_data_ == null )	return false;
            return true;
        }


        /// <summary>
        /// SE再生
        /// </summary>
        void _playSelectSE()
        {
            // 許可されてたら再生
            if( allow_se_ == true )
            {
                // Reached only after allowPushSE has been called.
                GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            }
        }


        /// <summary>
        /// 破棄時
        /// </summary>
        protected override void OnDestroy()
		{
			// Restores input that Start and pushUserRankingList may have disabled, even if the
			// scene ends early.
			GameSystem.instance.input_service.isInputEnable = true;
		}
	}
}
