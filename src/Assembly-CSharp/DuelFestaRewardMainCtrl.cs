/*
 * Builds the duel festa reward screen from a reward response and the festa settings. Initialize
 * shows the menu UI and stores both values. Completed then hooks the Android back key and creates
 * one cell per ranking reward. When the response carries score reward data, it also creates one
 * cell per master score tier, then builds the tabs. The tabs switch between the ranking and score
 * panels. isCompleate keeps the back button inert until all of this has run, and back returns to
 * DuelFestaTop with the same settings.
 */
using System.Collections.Generic;
using Common;
using WebClient.API;
using WebClient.Struct;
using UnityEngine;

public class DuelFestaRewardMainCtrl : MonoBehaviour {
	[SerializeField]
	private UIButton back_button;
	[SerializeField]
	private MenuUIBase[] menu_base;
	[SerializeField]
	private GameObject reward_cell_obj;
	[SerializeField]
	private UILabel ranking_label;
	[SerializeField]
	private UILabel score_label;
	[SerializeField]
	private UILabel information_label;
	[SerializeField]
	private DuelFestaRewardRankingTopUI ranking_top;
	[SerializeField]
	private DuelFestaRewardScoreTopUI score_top;
	[SerializeField]
	private GameObject ranking_base;
	[SerializeField]
	private GameObject score_base;
	[SerializeField]
	private GameObject ranking_grid;
	[SerializeField]
	private GameObject score_grid;
	[SerializeField]
	private TabController tab_ctrl;

	/// <summary>使用するデータ</summary>
	private eventDuelRewardsRespons data = null;
	/// <summary>デュエルフェスタのパラメーター</summary>
	private DuelFestaSettingParameter param = null;
	/// <summary>初期準備が完了しているか</summary>
	private bool isCompleate = false;

	/// <summary>
	/// Does nothing before Completed has finished. Disabling the button afterwards blocks further
	/// presses while the scene changes.
	/// </summary>
	public void OnBackButton() {
		if(!this.isCompleate) return;
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
		this.back_button.isEnabled = false;
		GameSystem.instance.scene_manager.NextScene(SceneName.DuelFestaTop, null, this.param);
	}

	/// <summary>
	/// in_data must be non-null and carry a rewardData list, because Completed and RankingCellSet
	/// read it without checks.
	/// </summary>
	public void Initialize(eventDuelRewardsRespons in_data, DuelFestaSettingParameter in_param) {
		foreach(MenuUIBase mb in menu_base) {
			mb.showUI();
		}
		this.data = in_data;
		this.param = in_param;
		this.Completed();
	}

	/// <summary>管理の初期設定</summary>
	private void Completed() {
		GameSystem.instance.android_backkey.SetEvent(this.OnBackButton);

		// Score cells are built only when both scoreRewardId and its rewardData exist. TabSet
		// repeats the same test to decide whether the score tab is added, so the two stay in step.
		RankingCellSet();
		if(this.data.scoreRewardId != null && this.data.scoreRewardId.rewardData != null) { 
			ScoreCellSet(this.data.scoreRewardId.rewardData.masterRewardId);
		}
		
		TabSet();

		// Set last, so the back button only acts once cells and tabs exist.
		this.isCompleate = true;
	}

	/// <summary>ランキング報酬セルの初期化と表示</summary>
	private void RankingCellSet() {
		// Each ranking reward becomes one cell whose range is topRank to bottomRank, with the
		// achieved flag always false.
		foreach(EventDuelReward reward in data.rewardData) {
			var fb_reward = new DuelFestaRewardData(RankingDefine.Remuneration_Type.Rank, "ランキング報酬", reward.masterRewardId, reward.topRank, reward.bottomRank, false);

			var reward_obj = UnityEngine.Object.Instantiate(this.reward_cell_obj) as GameObject;
			reward_obj.transform.SetParent(this.ranking_grid.transform);
			// SetParent keeps world scale by default, so the local scale is reset to one to make
			// the cell follow the grid's scale.
			reward_obj.transform.localScale = Vector3.one;

			var reward_cell = reward_obj.GetComponent<DuelFestaRewardCell>();
			reward_cell.ShowItem(fb_reward);
		}
	}

	/// <summary>スコア報酬セルの初期化と表示</summary>
	private void ScoreCellSet(int rewardId) {
		List<MasterEventScoreRewardData> score_list = GameSystem.instance.master_data_service.masterEventScoreRewards[rewardId];
		for(int i = 0; i < score_list.Count; i++) { 
			// A tier counts as reached when userScore is at least limitValue, e.g. limit 500 with
			// score 500 gives true and 499 gives false. classRank and limitValue fill the same two
			// range slots that ranking cells use for their ranks.
			bool check = score_list[i].limitValue <= this.data.scoreRewardId.userScore;
			var cell_data = new DuelFestaRewardData(RankingDefine.Remuneration_Type.Score, "スコア報酬", score_list[i].rewardId, score_list[i].classRank, score_list[i].limitValue, check);

			var reward_obj = UnityEngine.Object.Instantiate(this.reward_cell_obj) as GameObject;
			reward_obj.transform.SetParent(this.score_grid.transform);
			reward_obj.transform.localScale = Vector3.one;

			var reward_cell = reward_obj.GetComponent<DuelFestaRewardCell>();
			reward_cell.ShowItem(cell_data);
		}
	}

	private void TabSet() {
		// Shows the ranking panel before the tabs exist, without the select sound because isFirst
		// is true.
		this.RankingsDraw(true);
		// Ranking is always tab 0 and score, when present, is tab 1, so InitializeOpenTab(0) opens
		// the ranking tab.
		this.tab_ctrl.tab_setting_list_.Add(new KeyValuePair<string, System.Action>("ランキング報酬", ()=> {
				this.RankingsDraw();
			}
		));
		if(this.data.scoreRewardId != null && this.data.scoreRewardId.rewardData != null) {
			this.tab_ctrl.tab_setting_list_.Add(new KeyValuePair<string, System.Action>("スコア報酬", () => {
					this.ScoreDraw();
				}
			));
		}
		this.tab_ctrl.CreateTab(TabController.TabType.Vertical, 10);
		this.tab_ctrl.InitializeOpenTab(0);
	}

	/// <summary>
	/// RankingsDraw and ScoreDraw mirror each other. Each one hides the other panel and top UI and
	/// refreshes its own top UI from data every time it is shown.
	/// </summary>
	private void RankingsDraw(bool isFirst = false) {
		if(!isFirst) {
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		}
		this.score_base.SetActive(false);
		this.ranking_base.SetActive(true);
		this.information_label.text = "ランキングに応じた報酬の一覧です。";
		this.ranking_top.SetParameter(data);
		this.ranking_top.gameObject.SetActive(true);
		this.score_top.gameObject.SetActive(false);
	}

	private void ScoreDraw() {
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		this.ranking_base.SetActive(false);
		this.score_base.SetActive(true);
		this.information_label.text = "スコアに応じた報酬の一覧です。";
		// Only reachable through the score tab, which exists only when scoreRewardId and its
		// rewardData are non-null.
		this.score_top.SetParameter(data.scoreRewardId);
		this.ranking_top.gameObject.SetActive(false);
		this.score_top.gameObject.SetActive(true);
	}

	private void Awake() {
		this.isCompleate = false;
	}

	private void Start() {
	}
}
