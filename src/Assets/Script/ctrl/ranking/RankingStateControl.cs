/*
 * Loads the reward IDs for a ranking event and passes them to the ranking top UI. OnEnable reads
 * the RankingParam handed over by the scene manager, returns home if there is none, and otherwise
 * enters the RankingReward state. That state requests event rewards for the event ID, copies four
 * reward IDs into rankingResponse, and calls EndAction, which passes both objects to rankingTop.
 * On failure it hides the loading indicator, re-enables input and opens the error window, whose
 * callback returns home. Error code 3009 also gets an "event ended" popup.
 */
using UnityEngine;
using WebClient.API;
using System.Collections.Generic;

public class RankingStateControl : StateMachineBase<RankingStateControl> {

    [SerializeField]
    private RankingTopUI rankingTop;
    RankingParam rankingParamData;
    /// <summary>
    /// Filled in by RankingReward.Success before EndAction reads it. It is created here so
    /// EndAction always receives an object.
    /// </summary>
    RankingDatas.RankinClass rankingResponse = new RankingDatas.RankinClass();

    // Use this for initialization
    protected override void Start() {
        // The indicator is switched on here and in OnEnable. In this file only the failure paths
        // switch it off.
        GameSystem.instance.loading_indicator.SetActive(true);		
	}

    void OnEnable()
    {
        rankingParamData = GameSystem.instance.scene_manager.GetParameter<RankingParam>();
		GameSystem.instance.loading_indicator.SetActive(true);
        #region Assert

        if (rankingParamData == null)
        {
			GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
            return;
        }

        #endregion

        // Entering RankingReward runs its OnEnter, which sends the reward request.
        SetState<RankingReward>();
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    void EndAction()
    {
        // Called only from RankingReward.Success, after the four reward IDs are copied.
        rankingTop.DataSet(rankingParamData,rankingResponse);
    }

    /// <summary>
    /// 報酬情報の初期化
    /// </summary>
    public class RankingReward : StateBase<RankingStateControl>
    {
        eventRewardsAPI event_Data = new eventRewardsAPI();

        #region ステートの開始、終了処理をオーバーライドする

        /// <summary>
        /// ステート開始時の処理
        /// </summary>
        public override void OnEnter()
        {
            Communication();
        }

        /// <summary>
        /// 通信処理
        /// </summary>
        void Communication()
        {
            // Both handlers are attached before Request so whichever outcome arrives has a
            // callback.
            event_Data.success_handler = Success;
            event_Data.failure_handler = Error;

            event_Data.Request(state_machine_.rankingParamData.eventId);

        }

        /// <summary>
        /// 通信成功時
        /// </summary>
        void Success(eventRewardsRespons responce)
        {
            // Only these four ID fields are taken from the response.
            state_machine_.rankingResponse.rankingRewardId = responce.rankingRewardId;
            state_machine_.rankingResponse.scoreRewardId = responce.scoreRewardId;
            state_machine_.rankingResponse.upRewardId = responce.upRewardId;
            state_machine_.rankingResponse.guildRankingRewardId = responce.guildRankingRewardId;
            state_machine_.EndAction();
        }

        /// <summary>
        /// 通信失敗時
        /// </summary>
        void Error(ErrorClass responce)
        {
            GameSystem.instance.loading_indicator.SetActive(false);
            GameSystem.instance.input_service.isInputEnable = true;
            // For code 3009 the popup and the error window are both opened, and both paths lead to
            // the home scene.
            if (responce.code == 3009)
            {
                List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>> ok_button = new List<System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                EventDelegate.Callback to_home = new EventDelegate.Callback(() =>
                {
                    GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
                });
                ok_button.Add(new System.Collections.Generic.KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, to_home));
                GameSystem.instance.common_popup_window.Open("このイベントは終了しました。ホームに戻ります。", ok_button);
            }
            GameSystem.instance.error_window.Open(responce, false, false, ErrorState);
        }

        void ErrorState(bool result)
        {
            // The result flag is ignored, and every error ends by returning home.
            GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
        }

        #endregion
    }
}
