/*
 * Drives the duel ranking list page. Initialize takes the first ranking response, copies the
 * player's class rank and rank into DuelDataManager, shows the menus, wires the page buttons to
 * ListButtonClick, and calls Completed. Completed picks one of three layouts and registers
 * OnBackButton on the back key in each. Later page requests through duelRankingAPI replace
 * duel_ranking_data and regenerate the scroll view. Two flags gate input: isCompleate, true only
 * after Completed, and isSelect, true once a cell opens a profile.
 */
using UnityEngine;
using System;
using PathologicalGames;
using WebClient.Struct;
using WebClient.API;

public class DuelRankingListMainCtrl : MonoBehaviour {

	[SerializeField]
	private UIButton back_button;
	[SerializeField]
	private UIButton up_list_button;
	[SerializeField]
	private UIButton down_list_button;
	[SerializeField]
	private UIButton my_page_button;
	[SerializeField]
	private Common.MenuUIBase[] menu_base = null;
	[SerializeField]
	private GameObject pool_prefab;
	[SerializeField]
	private AssistanceScrollView pool_scroll_view;
	[SerializeField]
	private UISprite class_sprite;
	[SerializeField]
	private UILabel grade_label;
	[SerializeField]
	private UILabel order_label;
	[SerializeField]
	private UILabel point_label;
	[SerializeField]
	private UILabel totaling_label;
	[SerializeField]
	private GameObject scroll_area;
	[SerializeField]
	private GameObject page_button_area_obj;
	[SerializeField]
	private GameObject my_page_button_object;
	[SerializeField]
	private GameObject beginner_area;
	[SerializeField]
	private GameObject master_area;
	[SerializeField]
	private GameObject no_list_object;
	[SerializeField]
	private DuelRankingButtonAreaCtrl button_area;

	private duelRankingRespons duel_ranking_data;

	/// <summary>
	/// False from Awake until Completed runs; the back, my-rank, top and last handlers ignore input
	/// meanwhile.
	/// </summary>
	private bool isCompleate = false;
	/// <summary>
	/// Set by OnCellClick and cleared only by Initialize; while it is set, cell taps and the four
	/// button handlers are ignored.
	/// </summary>
	private bool isSelect = false;

	public void OnBackButton()
	{
		if (!isCompleate){
			return;
		}
		if (isSelect) {
			return;
		}
		GameSystem.instance.android_backkey.Reset();
		AllButtonEnabledChange(false);
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
		GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop);
	}

	public void OnMyRankButton()
	{
		if (!isCompleate){
			return;
		}
		if (isSelect) {
			return;
		}
		GameSystem.instance.android_backkey.Reset();
		GameSystem.instance.loading_indicator.SetActive(true);
		AllButtonEnabledChange(false);
		// The page holding the player's rank comes from integer division: rank 250 gives 250/100 =
		// 2, so page 3 is requested.
		int page_num = (duel_ranking_data.duelRank/100) + 1;
		WebClient.API.duelRankingAPI api_duel_ranking = new WebClient.API.duelRankingAPI();
		// On success the list is rebuilt and scrolled to the first row with the player's userId,
		// if there is one. That page is then highlighted, and the buttons and back key are
		// restored. On failure Error restores them only after the error window closes.
		api_duel_ranking.failure_handler = Error;
		api_duel_ranking.success_handler = delegate(WebClient.API.duelRankingRespons success) {
			duel_ranking_data = success;
			pool_scroll_view.ReGenerationData(success.userList.ToArray());
			for (int i = 0;i < duel_ranking_data.userList.Count; i++){
				if (duel_ranking_data.userList[i].userId == DuelDataManager.Instance.duel_data.userId){
					pool_scroll_view.MoveToTarget(i);
					break;
				}
			}
			button_area.SelectButtonSettingChange(page_num);
			GameSystem.instance.loading_indicator.SetActive(false);
			AllButtonEnabledChange(true);
			GameSystem.instance.android_backkey.SetEvent(OnBackButton);
		};
		api_duel_ranking.Request(page_num.ToString());
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
	}

	public void OnTopRankerButton()
	{
		if (!isCompleate){
			return;
		}
		if (isSelect) {
			return;
		}
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		pool_scroll_view.MoveToTop();
	}

	public void OnLastRankerButton()
	{
		if (!isCompleate){
			return;
		}
		if (isSelect) {
			return;
		}
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		pool_scroll_view.MoveToBottom();
	}

	public void AllButtonEnabledChange(bool enabled)
	{
		if (back_button != null) {
			back_button.isEnabled = enabled;
		}
		if (up_list_button != null) {
			up_list_button.isEnabled = enabled;
		}
		if (down_list_button != null) {
			down_list_button.isEnabled = enabled;
		}
		if (my_page_button != null) {
			my_page_button.isEnabled = enabled;
		}
	}

	/// <summary>
	/// Called by the state machine after page 1 loads. DuelDataManager is updated first because
	/// MyPlayerParameterUpdate, run from Completed, reads the panel values from it.
	/// </summary>
	public void Initialize(duelRankingRespons ranking_data)
	{
		duel_ranking_data = ranking_data;
		DuelDataManager.Instance.duel_data.duelClassRank = ranking_data.duelClassRank;
		DuelDataManager.Instance.duel_data.duelRank = ranking_data.duelRank;
		isSelect = false;
		foreach (var menu in menu_base) {
			menu.showUI();
		}
		button_area.Initialize(ranking_data, ListButtonClick);
		Completed();
	}

	/// <summary>
	/// Page button callback; index is the requested page. Unlike OnMyRankButton it checks neither
	/// flag and leaves the buttons enabled, and it highlights the page before the response arrives.
	/// </summary>
	public void ListButtonClick(int index)
	{
		GameSystem.instance.loading_indicator.SetActive(true);
		duelRankingAPI dueling_api_ = new duelRankingAPI();
		dueling_api_.failure_handler = Error;
		dueling_api_.success_handler = delegate(duelRankingRespons success) {
			GameSystem.instance.loading_indicator.SetActive(false);
			duel_ranking_data = success;
			pool_scroll_view.ReGenerationData(success.userList.ToArray());
		};
		dueling_api_.Request(index.ToString());
		button_area.SelectButtonSettingChange(index);
	}

	public void OnCellClick(int id)
	{
		if (isSelect) {
			return;
		}
		AllButtonEnabledChange(false);
		isSelect = true;
		GameSystem.instance.android_backkey.Reset();
		// The profile scene receives this scene's name and the tapped id; isSelect stays set, so
		// nothing else reacts during the transition.
		UserProfileSetting settting = new UserProfileSetting(SceneName.DuelRankingList, id);
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		GameSystem.instance.scene_manager.NextScene(SceneName.UserProfile, param: settting);
	}

	void Awake()
	{
		isCompleate = false;
	}

	private void Completed()
	{
		isCompleate = true;
		MyPlayerParameterUpdate();

		// An empty countTime means no totalled data, so only the notice and the back key remain;
		// the list, page buttons and button area are hidden.
		if (string.IsNullOrEmpty(duel_ranking_data.countTime)) {
			totaling_label.text = "※未集計です。";
			no_list_object.SetActive(true);
			page_button_area_obj.SetActive(false);
			button_area.gameObject.SetActive(false);
			scroll_area.SetActive(false);
			GameSystem.instance.android_backkey.SetEvent(OnBackButton);
			return;
		}

		// DateTime.Parse throws on text it cannot parse, so a non-empty countTime must be a date
		// string.
		DateTime campate_date = DateTime.Parse(duel_ranking_data.countTime);
		string date = campate_date.ToString("yyyy年MM月dd日 HH:mm");
		totaling_label.text = string.Format("※{0}時点の集計", date);

		// Totalled but with no pages: the same hidden layout, with the no-list label's text
		// replaced.
		if (duel_ranking_data.maxPageCount == 0){
			no_list_object.SetActive(true);
			no_list_object.GetComponent<UILabel>().text = "在名祭祀書に載っているユーザーがいません。";
			page_button_area_obj.SetActive(false);
			button_area.gameObject.SetActive(false);
			scroll_area.SetActive(false);
			GameSystem.instance.android_backkey.SetEvent(OnBackButton);
			return;
		}
		no_list_object.SetActive(false);
		page_button_area_obj.SetActive(true);
		button_area.gameObject.SetActive(true);
		scroll_area.SetActive(true);
		// My-rank button rule: Master class, with duelRank nonzero and no greater than targetRank
		// of effect entry 2. With targetRank 100, rank 80 shows the button; 0 or 150 hides it.
		bool check = DuelDataManager.Instance.ClassType() == DuelDataManager.UserClass.Master 
					? true : false;
		var re = GameSystem.instance.master_data_service.masterDuelRewardEffects[2];
		if (check) {
			check = duel_ranking_data.duelRank == 0 ? false : 
			 		duel_ranking_data.duelRank > re.targetRank ? false : true;
		}

		my_page_button_object.SetActive(check);
		// The button is also shown when the player is on the loaded page; this loop never hides
		// it.
		foreach (var user in duel_ranking_data.userList)
		{
			var isFindMyself = user.userId == DuelDataManager.Instance.duel_data.userId;
			if (isFindMyself){
				my_page_button_object.SetActive(isFindMyself);
				break;
			}
		}
		
		var poll_ranking = pool_prefab.GetComponent<DuelRankingCell>();
		poll_ranking.main_ctrl = this;
		pool_scroll_view.Initialize(poll_ranking, duel_ranking_data.userList.ToArray());
		GameSystem.instance.android_backkey.SetEvent(OnBackButton);
	}

	private void MyPlayerParameterUpdate()
	{
		bool isMaster = DuelDataManager.Instance.ClassType() == DuelDataManager.UserClass.Master;
		beginner_area.SetActive(!isMaster);
		master_area.SetActive(isMaster);
		class_sprite.spriteName = DuelDataManager.Instance.ClassName();
		grade_label.text = DuelDataManager.Instance.NowClassRank();
		order_label.text = DuelDataManager.Instance.DuelRank();
		point_label.text = DuelDataManager.Instance.RankingPoint();
	}

	/// <summary>
	/// Failure handler for page requests; the buttons and the back key come back only in the error
	/// window's callback.
	/// </summary>
	private void Error(WebClient.API.ErrorClass error)
	{
		GameSystem.instance.error_window.Open(error, false, true, delegate(bool flg) {
			AllButtonEnabledChange(true);
			GameSystem.instance.android_backkey.SetEvent(OnBackButton);
		});
	}
}
