/*
 * Drives the episode menu screen. EpisodeDataSetting is the entry point: it reads the parameter
 * passed by the calling scene and any episode data GameSystem kept from an earlier visit, then
 * either restores the category and list that were open or shows the category grid. The Go handlers
 * switch category, show its subtitle and ask EpisodeStateControl for that category's list. The
 * list comes back through CellListSetting and is handed to EpisodeSetting to build the cells.
 * BackButton steps back one level at a time (child list, parent list, category grid, home menu)
 * and does nothing while the skill popup is open; currentEpisodeData is the state shared with
 * EpisodeSetting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

public class EpisodeManager : MonoBehaviour {

	#region field
	[SerializeField]
	private UIButton backButton;
	[SerializeField]
	private GameObject episodeGrid;
	[SerializeField]
	private EpisodeMainCell episodeMain;
	[SerializeField]
	private EpisodeMainCell episodePersonal;
	[SerializeField]
	private EpisodeMainCell episodeTraining;
	[SerializeField]
	private EpisodeMainCell episodeFriendship;
	[SerializeField]
	private EpisodeMainCell episodeEvent;
	[SerializeField]
	private EpisodeMainCell episodeCampaing;
	[SerializeField]
	private EpisodeSetting episodeObject;

	[SerializeField]
	private MenuUIBase topUI;
	[SerializeField]
	private GameObject title;
	[SerializeField]
	private UILabel titleLabel;

	/// <summary>
	/// Holds the category, selected parent index and list-visibility flags for this screen. It is
	/// either the object GameSystem kept from the last visit or a fresh one, and the same object is
	/// passed to EpisodeSetting, which updates it.
	/// </summary>
	EpisodeData currentEpisodeData;
	[SerializeField]
	private EpisodeStateControl control;

	/// <summary>
	/// Parameter from the calling scene. When present, the screen opens straight on personal
	/// episodes and the back button returns to that scene instead of stepping through the lists.
	/// </summary>
	private MoveParamData previousSceneData;

	[SerializeField]
	private UISprite back_button_;

	//　Skilポップ表示関数
	[SerializeField]
	private GameObject skilPrefab;
	/// <summary>
	/// Content of the skill popup, created only when the returning episode data carries a skill id
	/// and level. While it is non-null, the popup's OK button wires the back key rather than
	/// CellListSetting doing so.
	/// </summary>
	private EpisodeSkillManager skilUpPrefab;

	/// <summary>
	/// True while the skill popup is open; BackButton returns at once while it is set.
	/// </summary>
	private bool isSkilDraw;
	#endregion

	/// <summary>
	/// エピソードデータの設定
	/// </summary>
	/// <param name="newData">New data.</param>
	public void EpisodeDataSetting (List<EpisodeData.Episode_New> newData) {
		GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home" ,null, 500);
		// パラメーターを取得する
		previousSceneData = GameSystem.instance.scene_manager.GetParameter<MoveParamData>();

		// Data stored by EpisodeSetting before leaving for an Adventure scene. Clearing it in
		// GameSystem right after reading means a later entry from the main menu sees null and
		// starts at the category grid.
		var epData = GameSystem.instance.episode_data_;
		GameSystem.instance.SetEpisodeData(null);

		// NewChack has no yield before its end, so it runs to completion here and activates the
		// category grid; the epData branch below can then hide the grid again.
		StartCoroutine (NewChack (newData));

		// Captures the list panel's starting position and clip offset before any list is built, so
		// ResetOffSet has real values to restore.
		episodeObject.ViewDefaultDataSet ();

		//epDataがnullじゃなかったらEpisode
		if (epData != null) { 
			// Both values must be positive to build the popup; for example, a skillLevel of 1
			// shows an unlock and a skillLevel of 3 shows a level-up.
			if (0 < epData.skillId && 0 < epData.skillLevel) {
				//　ここでスキル関係を呼ぶ
				skilUpPrefab = Instantiate(skilPrefab).GetComponent<EpisodeSkillManager>();
				skilUpPrefab.gameObject.SetActive(false);
				skilUpPrefab.transform.SetParent(this.transform);
				skilUpPrefab.transform.localPosition = Vector3.zero;
				skilUpPrefab.transform.localScale = Vector3.one;
				skilUpPrefab.SkillSetting(epData.skillId, epData.skillLevel);
				// Zeroed on this object because it becomes currentEpisodeData and is handed back
				// to GameSystem on the next Adventure trip, so the popup is not built again on the
				// following return.
				epData.rewardId = 0;
				epData.skillId = 0;
				epData.skillLevel = 0;
			}

			// When restoring an earlier category, the switch uses the matching cell only for its
			// title. GetList then reloads the list so EpisodeSetting can reopen the parent or
			// child view recorded in the flags.
			currentEpisodeData = epData;
			episodeGrid.SetActive (false);//Mainメニュー非表示
			//サブタイトル情報の設定
			switch (currentEpisodeData.EpisodeType) {
			case EpisodeData.EPISODE_TYPE.MAIN:
				SubTitleSetting (episodeMain);
				break;
			case EpisodeData.EPISODE_TYPE.PERSONAL:
				SubTitleSetting (episodePersonal);
				break;
			case EpisodeData.EPISODE_TYPE.TRAINING:
				SubTitleSetting (episodeTraining);
				break;
			case EpisodeData.EPISODE_TYPE.FRIENDSHIP:
				SubTitleSetting (episodeFriendship);
				break;
			case EpisodeData.EPISODE_TYPE.EVENT:
				SubTitleSetting (episodeEvent);
				break;
			case EpisodeData.EPISODE_TYPE.CAMPAING:
				SubTitleSetting (episodeCampaing);
				break;
			}

			//エピソードリストを取得
			control.GetList (((int)currentEpisodeData.EpisodeType).ToString(), CellListSetting);

			// Inside a category the back sprite is shown; BackButton switches it to the home
			// sprite when returning to the grid.
			back_button_.spriteName = "common_button_back";
			back_button_.GetComponent<UIButton>().normalSprite = "common_button_back";

		} else {
			//android_backkey設定
			GameSystem.instance.android_backkey.SetEvent (BackButton);
			//epがnullならメインメニューから遷移
			currentEpisodeData = new EpisodeData ();
		}
		// Coming from another scene jumps straight to the personal category; GoPersonal skips its
		// select sound in this case.
		if (previousSceneData != null) {
			GoPersonal();
		}
		topUI.showUI ();

		GameSystem.instance.scene_manager.StartScene();
		// The popup is opened after the scene starts. The Android back key is cleared while the
		// popup is showing, and the OK handler clears isSkilDraw and wires BackButton again.
		if (skilUpPrefab != null) {
			isSkilDraw = true;
			GameSystem.instance.android_backkey.Reset();
			List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>> buttons = new List<KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>>();
			buttons.Add(
				new KeyValuePair<CommonPopUpWindow.ButtonType,EventDelegate.Callback>(
					CommonPopUpWindow.ButtonType.OK,
					delegate(){
						isSkilDraw = false;
						GameSystem.instance.android_backkey.Reset();
						GameSystem.instance.android_backkey.SetEvent (BackButton);
					}
				)
			);
			GameSystem.instance.common_popup_window.Open(string.Empty, skilUpPrefab.transform, buttons);
		}
	}

	//エピソードボタンにNEWマークをつける
	IEnumerator NewChack (List<EpisodeData.Episode_New> newData) {
		// Each entry's numeric episodeType picks the category cell whose NEW mark it sets. Types
		// with no matching case are skipped, and an empty list only shows the grid.
		for(int i = 0; i < newData.Count; i++){
			switch(newData[i].episodeType){
				case (int)EpisodeData.EPISODE_TYPE.MAIN:
					episodeMain.NewEpisodeCheck (newData [i].newFlg);
					break;
				case (int)EpisodeData.EPISODE_TYPE.PERSONAL:
					episodePersonal.NewEpisodeCheck (newData [i].newFlg);
					break;
				case (int)EpisodeData.EPISODE_TYPE.TRAINING:
					episodeTraining.NewEpisodeCheck (newData [i].newFlg);
					break;
				case (int)EpisodeData.EPISODE_TYPE.FRIENDSHIP:
					episodeFriendship.NewEpisodeCheck (newData [i].newFlg);
					break;
				case (int)EpisodeData.EPISODE_TYPE.EVENT:
					episodeEvent.NewEpisodeCheck (newData [i].newFlg);
					break;
				case (int)EpisodeData.EPISODE_TYPE.CAMPAING:
					episodeCampaing.NewEpisodeCheck (newData [i].newFlg);
					break;
			}
		}
		episodeGrid.SetActive (true);
		yield break;
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void BackButton () {
		if (isSkilDraw) {
			return;
		}
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		// The scroll position and the empty-list label are reset before any navigation, so the
		// next view starts from the top.
		episodeObject.ResetOffSet ();
		episodeObject.NotLabelHide ();
		// With a calling scene, back always leaves for that scene with the same parameter,
		// whatever list is open.
		if (previousSceneData != null) {
			GameSystem.instance.scene_manager.NextScene(previousSceneData.NextScene, null, previousSceneData);
		} else {
			// With a child list open, this returns to the parent list and destroys the child
			// cells, because opening a parent adds child rows without clearing the grid.
			if (episodeObject.ischildDraw ()) {
				GameSystem.instance.android_backkey.SetEvent (BackButton);
				episodeObject.DrawSetting (true, false);
				currentEpisodeData.isChildDrawFlg = false;
				currentEpisodeData.isParentDrawFlg = true;
				StartCoroutine (episodeObject.ResetChildGrid ());
				return;
			} else if (episodeObject.isParantDraw ()) {
				GameSystem.instance.android_backkey.SetEvent (BackButton);
				back_button_.spriteName = "common_button_home";
				back_button_.GetComponent<UIButton>().normalSprite = "common_button_home";
				episodeObject.DrawSetting (false, false);
				currentEpisodeData.isChildDrawFlg = false;
				currentEpisodeData.isParentDrawFlg = true;
				title.SetActive (false);
				episodeGrid.SetActive (true);
			} else {
				//android_backkey設定
				GameSystem.instance.android_backkey.Reset();
				backButton.enabled = false;
				//遷移処理
				GameSystem.instance.scene_manager.NextScene (SceneName.HomeMenu);
			}
			return;
		}
	}

	/// <summary>
	/// サブタイトル情報の設定
	/// </summary>
	public void SubTitleSetting (EpisodeMainCell mainCell) {
		//メインメニュー非表示
		episodeGrid.SetActive (false);
		// The subtitle text comes from the chosen category cell.
		this.titleLabel.text = mainCell.GetTitle ();
		title.SetActive (true);
	}

	public void CellListSetting(List<EpisodeData.Episode_List> cellLists){
		// When the skill popup exists, its OK button wires the back key instead, so the key stays
		// inactive while the popup is showing.
		if (skilUpPrefab == null) {
			//android_backkey設定
			GameSystem.instance.android_backkey.SetEvent (BackButton);
		}
		// The same data object is passed, so EpisodeSetting's changes to ID and the view flags are
		// seen here by BackButton and kept for the next visit.
		episodeObject.CellSetting (currentEpisodeData.EpisodeType, currentEpisodeData, cellLists, control, previousSceneData);
	}

	/// <summary>
	/// メインメニューへ
	/// </summary>
	public void GoMain () {
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		Debug.Log (currentEpisodeData);
		// Each Go handler sets the category on the shared data before calling GetList, because the
		// cell building reads the category from that object.
		currentEpisodeData.EpisodeType = EpisodeData.EPISODE_TYPE.MAIN;
		SubTitleSetting(episodeMain);
		//エピソードリストを取得
		control.GetList (((int)currentEpisodeData.EpisodeType).ToString(), CellListSetting);

		back_button_.spriteName = "common_button_back";
		back_button_.GetComponent<UIButton>().normalSprite = "common_button_back";
	}

	/// <summary>
	/// プロフィールエピソードへ
	/// </summary>
	public void GoPersonal () {
		if(previousSceneData == null)
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		// Also called from EpisodeDataSetting when a calling scene exists, where the select sound
		// is skipped.
		currentEpisodeData.EpisodeType = EpisodeData.EPISODE_TYPE.PERSONAL;
		SubTitleSetting (episodePersonal);
		//エピソードリストを取得
		control.GetList (((int)currentEpisodeData.EpisodeType).ToString(), CellListSetting);

		back_button_.spriteName = "common_button_back";
		back_button_.GetComponent<UIButton>().normalSprite = "common_button_back";
	}
	
	/// <summary>
	/// 教育エピソードへ
	/// </summary>
	public void GoTraining () {
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		currentEpisodeData.EpisodeType = EpisodeData.EPISODE_TYPE.TRAINING;
		SubTitleSetting (episodeTraining);
		//エピソードリストを取得
		control.GetList (((int)currentEpisodeData.EpisodeType).ToString(), CellListSetting);

		back_button_.spriteName = "common_button_back";
		back_button_.GetComponent<UIButton>().normalSprite = "common_button_back";
	}
	
	/// <summary>
	/// デートエピソードへ
	/// </summary>
	public void GoDate () {
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		currentEpisodeData.EpisodeType = EpisodeData.EPISODE_TYPE.FRIENDSHIP;
		SubTitleSetting (episodeFriendship);
		//エピソードリストを取得
		control.GetList (((int)currentEpisodeData.EpisodeType).ToString(), CellListSetting);

		back_button_.spriteName = "common_button_back";
		back_button_.GetComponent<UIButton>().normalSprite = "common_button_back";
	}
	
	/// <summary>
	/// イベントエピソードへ
	/// </summary>
	public void GoEvent () {
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		currentEpisodeData.EpisodeType = EpisodeData.EPISODE_TYPE.EVENT;
		SubTitleSetting (episodeEvent);
		//エピソードリストを取得
		control.GetList (((int)currentEpisodeData.EpisodeType).ToString(), CellListSetting);

		back_button_.spriteName = "common_button_back";
		back_button_.GetComponent<UIButton>().normalSprite = "common_button_back";
	}
	
	/// <summary>
	/// キャンペーンエピソードへ
	/// </summary>
	public void GoCampaign () {
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		currentEpisodeData.EpisodeType = EpisodeData.EPISODE_TYPE.CAMPAING;
		SubTitleSetting (episodeCampaing);
		//エピソードリストを取得
		control.GetList (((int)currentEpisodeData.EpisodeType).ToString(), CellListSetting);

		back_button_.spriteName = "common_button_back";
		back_button_.GetComponent<UIButton>().normalSprite = "common_button_back";
	}
}
