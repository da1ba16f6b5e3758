/*
 * Builds the duel reward page, with a beginner list and, for Master-class players only, a master
 * list, switched by tabs. Start disables input, adds the tabs, hides the master panel, fills both
 * lists from master data and calls Completed. Input and the back key return only when the state
 * machine calls StartMain. Each tab handler swaps the information text, shows one scroll view,
 * hides the other and resets both scroll bars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class DuelRewardMainCtrl : MonoBehaviour
{
	[SerializeField]
	private UIButton back_button;
	[SerializeField]
	private Common.MenuUIBase[] menu_base = null;
	[SerializeField]
	private GameObject master_player_param_obj;
	[SerializeField]
	private GameObject beginner_player_param_obj;
	[SerializeField]
	private MasterClassplayerParameter master_player_param;
	[SerializeField]
	private BeginnerClassplayerParameter beginner_player_param;
	[SerializeField]
	private GameObject master_reward_cell;
	[SerializeField]
	private GameObject beginner_reward_cell;
	[SerializeField]
	private AssistanceScrollView master_pool_scroll_view;
	[SerializeField]
	private AssistanceScrollView beginner_pool_scroll_view;
	[SerializeField]
	private TabController tab_ctrl;
	[SerializeField]
	private UILabel information_label;

	private SpawnPool beginner_spawn_pool;
	private SpawnPool master_spawn_pool;
	private UIScrollBar master_bar;
	private UIScrollBar beginner_bar;

	private List<MasterDuelBeginnerRewardData> beginnerRewars
		= new List<MasterDuelBeginnerRewardData>();
	private List<MasterDuelRewardEffectData> masterRewars
		= new List<MasterDuelRewardEffectData>();

	private readonly int tab_depth = 15;

	private readonly string master_information_txt = "現在のランクに応じたバフ効果が付加されます。";
	private readonly string beginner_information_txt = "現在のグレードを突破した時の報酬一覧です。";

	public void OnBackButton()
	{
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
		back_button.isEnabled = false;
		GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop);
	}

	public void OnBeginnerButton()
	{
		information_label.text = beginner_information_txt;
		beginner_pool_scroll_view.gameObject.SetActive(true);
		master_pool_scroll_view.gameObject.SetActive(false);
		InitializeScrollBar(beginner_bar, true);
		InitializeScrollBar(master_bar, false);
	}

	public void OnMasterButton()
	{
		information_label.text = master_information_txt;
		beginner_pool_scroll_view.gameObject.SetActive(false);
		master_pool_scroll_view.gameObject.SetActive(true);
		InitializeScrollBar(beginner_bar, false);
		InitializeScrollBar(master_bar, true);
	}

	public void StartMain()
	{
		GameSystem.instance.android_backkey.SetEvent(OnBackButton);
		GameSystem.instance.input_service.isInputEnable = true;
	}

	/// <summary>
	/// Creates one spawn pool per cell prefab, named after that prefab.
	/// </summary>
	private void Awake()
	{
		master_spawn_pool = PoolManager.Pools.Create(master_reward_cell.name);
		master_spawn_pool.CreatePrefabPool(new PrefabPool(master_reward_cell.transform));
		beginner_spawn_pool = PoolManager.Pools.Create(beginner_reward_cell.name);
		beginner_spawn_pool.CreatePrefabPool(new PrefabPool(beginner_reward_cell.transform));
	}

	private void Start()
	{
		// Input stays off from here until StartMain runs from the main state.
		GameSystem.instance.input_service.isInputEnable = false;
		tab_ctrl.tab_setting_list_.Add(
			new KeyValuePair<string, System.Action>("ビギナー", OnBeginnerButton));
		// The master tab exists only for Master-class players, matching Completed, which builds
		// the master list only for them.
		if (DuelDataManager.Instance.ClassType() == DuelDataManager.UserClass.Master){
			tab_ctrl.tab_setting_list_.Add(
				new KeyValuePair<string, System.Action>("マスター", OnMasterButton));
		}
		tab_ctrl.CreateTab(TabController.TabType.Vertical, tab_depth);
		tab_ctrl.InitializeOpenTab();
		beginner_bar = beginner_pool_scroll_view.GetScrollBar;
		master_bar = master_pool_scroll_view.GetScrollBar;
		// The master panel starts transparent so it is not seen while it is laid out.
		UIPanel panel = master_pool_scroll_view.GetComponent<UIPanel>();
		panel.alpha = 0f;
		CreateRewardDate();
		Completed();
	}

	private void Completed()
	{
		information_label.text = beginner_information_txt;
		UpdatePlayerParameter();
		var beginner = beginner_reward_cell.GetComponent<DuelBeginnerRewardCell>();
		beginner_pool_scroll_view.Initialize(beginner, beginnerRewars.ToArray());
		if (DuelDataManager.Instance.ClassType() == DuelDataManager.UserClass.Master){
			// For Master class the master list is built over the next frames by
			// SettingMasterScrollView; otherwise its view and bar stay hidden.
			StartCoroutine(SettingMasterScrollView());
		}else{
			master_pool_scroll_view.gameObject.SetActive(false);
			master_bar.gameObject.SetActive(false);
		}
		foreach (var menu in menu_base) {
			menu.showUI();
		}
	}

	/// <summary>
	/// Lays out the master list while its view is active but transparent. One frame after
	/// activation it is initialized, and one frame later it is made opaque. The view and its scroll
	/// bar are then deactivated until OnMasterButton shows them.
	/// </summary>
	private IEnumerator SettingMasterScrollView()
	{
		master_pool_scroll_view.gameObject.SetActive(true);
		UIPanel panel = master_pool_scroll_view.GetComponent<UIPanel>();
		panel.alpha = 0f;
		yield return 0;
		var master = master_reward_cell.GetComponent<DuelMasterRewardCell>();
		master_pool_scroll_view.Initialize(master, masterRewars.ToArray());
		yield return 0;
		panel.alpha = 1f;
		master_pool_scroll_view.GetScrollBar.gameObject.SetActive(false);
		master_pool_scroll_view.gameObject.SetActive(false);
	}

	private void UpdatePlayerParameter()
	{
		// Beginner class shows grade, next grade and the points needed; any other class shows
		// grade, rank and ranking points.
		bool ret = DuelDataManager.Instance.ClassType() == 
					DuelDataManager.UserClass.Beginner 
					? true : false;
		if (ret) {
			master_player_param_obj.SetActive(false);
			beginner_player_param_obj.SetActive(true);
			beginner_player_param.grade_label.text = 
							DuelDataManager.Instance.NowClassRank();
			beginner_player_param.next_grade_label.text = 
							DuelDataManager.Instance.NextClassRank();
			beginner_player_param.next_point_label.text =
							DuelDataManager.Instance.NextRankingPoint();
		}else{
			master_player_param_obj.SetActive(true);
			beginner_player_param_obj.SetActive(false);
			master_player_param.grade_label.text = DuelDataManager.Instance.NowClassRank();
			master_player_param.order_label.text = DuelDataManager.Instance.DuelRank();
			master_player_param.point_label.text = DuelDataManager.Instance.RankingPoint();
		}
	}

	private void CreateRewardDate()
	{
		// Beginner rows use keys 15 down to 1, so the list holds 15 rows from the highest key to
		// the lowest.
		for (int i = 15; i > 0; i --) {
			var data = GameSystem.instance.master_data_service
						.masterDuelBeginnerRewards[i];
			beginnerRewars.Add(data);
		}

		// Master rows use keys 1 through 8, since the loop stops before min = 9.
		var min = 9;
		for (int i = 1; i < min; i ++) {
			var data = GameSystem.instance.master_data_service
						.masterDuelRewardEffects[i];
			masterRewars.Add(data);
		}
	}

	/// <summary>
	/// Hides the bar by setting alpha to 0 and sets its active state; a null bar is skipped.
	/// </summary>
	private void InitializeScrollBar(UIScrollBar bar, bool isActive = false)
	{
		if (bar == null) {return;}
		bar.alpha = 0f;
		bar.gameObject.SetActive(isActive);
	}

	private void OnDestroy()
	{
		// Releases the tabs created in Start.
		tab_ctrl.Release();
	}
}

/// <summary>
/// Inspector groups of labels for the master and beginner player panels filled by
/// UpdatePlayerParameter.
/// </summary>
[System.Serializable]
class MasterClassplayerParameter
{
	public UILabel grade_label;
	public UILabel order_label;
	public UILabel point_label;
}

[System.Serializable]
class BeginnerClassplayerParameter
{
	public UILabel grade_label;
	public UILabel next_point_label;
	public UILabel next_grade_label;
}
