/*
 * Builds and shows the two-level episode list for one category. CellSetting stores the list and
 * shared state, clears both grids and the scroll position, and then AddCells creates one parent
 * row per entry. Tapping an enabled parent fills the child grid with its episodes and switches to
 * the child view. Tapping an enabled episode either reports it through EpisodeStateControl when it
 * is marked new, or stores the screen state in GameSystem and moves to the Adventure scene. The
 * shared EpisodeData records which parent is selected and which view is showing, so a later
 * CellSetting call can reopen the same child list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EpisodeSetting : MonoBehaviour {

	[SerializeField]
	private GameObject parentObject;
	[SerializeField]
	private GameObject childObject;
	
	[SerializeField]
	private GameObject parentgrid;
	[SerializeField]
	private GameObject childgrid;

	[SerializeField]
	private GameObject campaignCell;
	[SerializeField]
	private GameObject EpisodeCell;

	[SerializeField]
	private GameObject notEpisodeLabel;

	[SerializeField]
	private UIPanel middleItem;
	[SerializeField]
	private UIPanel smallItem;

	private MoveParamData previousSceneData;

	/// <summary>
	/// Vertical spacing between list rows.
	/// </summary>
	const float EPISIDE = 110.0f;

	private Vector3 resetPosition;
	private Vector2 resetOffset;

	/// <summary>
	/// Saved starting pose of the list panel; it stays zero until ViewDefaultDataSet runs, so that
	/// call must come before ResetOffSet.
	/// </summary>
	private Vector3 viewPosition = new Vector3();
	private Vector2 viewOffset = new Vector2();

	/// <summary>
	/// Set by the first episode tap; later taps return at once, so only one transition starts.
	/// Nothing in this class clears it.
	/// </summary>
	private bool isADVStart = false;

	private EpisodeStateControl control;
	/// <summary>
	/// The list last given to CellSetting; the click handlers read it when they run, not when they
	/// are created.
	/// </summary>
	private List<EpisodeData.Episode_List> cellData;

	private EpisodeData currentEpisodeData;


	public void ViewDefaultDataSet()
	{
		viewPosition = middleItem.transform.localPosition;
		viewOffset = middleItem.clipOffset;
	}
	/// <summary>
	/// 掲示板リセット関数
	/// </summary>
	public void ResetOffSet () {
		// The scroll views are disabled while the panels are moved, and any SpringPanel is removed
		// so a running spring animation does not pull them back after the reset.
		middleItem.GetComponent<UIScrollView>().enabled = false;
		smallItem.GetComponent<UIScrollView>().enabled = false;
		//SpringPanelの削除
		if (middleItem.GetComponent<SpringPanel> () != null) {
			Destroy (middleItem.GetComponent<SpringPanel> ());
		}

		if (smallItem.GetComponent<SpringPanel> () != null) {
			Destroy (smallItem.GetComponent<SpringPanel> ());
		}
		//位置の初期化
		middleItem.transform.localPosition = viewPosition;
		middleItem.clipOffset = viewOffset;

		// Both panels get the middle panel's saved pose.
		smallItem.transform.localPosition = viewPosition;
		smallItem.clipOffset = viewOffset;

		middleItem.GetComponent<UIScrollView>().enabled = true;
		smallItem.GetComponent<UIScrollView>().enabled = true;
	}

	/// <summary>
	/// 描画状態セット
	/// </summary>
	public void DrawSetting(bool isParentDraw, bool isChildDraw) {
		childObject.SetActive (isChildDraw);
		parentObject.SetActive (isParentDraw);
	}

	/// <summary>
	/// 親掲示板リセット
	/// </summary>
	/// <returns>The parent grid.</returns>
	public IEnumerator ResetParentGrid () {
		// Destroy takes effect at the end of the frame, so rows added in the same frame stay while
		// the old ones are removed. This runs to completion when started, having no yield before
		// its end.
		foreach (Transform n in parentgrid.transform) {
			Destroy(n.gameObject);
		}
		yield break;
	}

	/// <summary>
	/// 子掲示板リセット
	/// </summary>
	/// <returns>The child grid.</returns>
	public IEnumerator ResetChildGrid () {
		foreach (Transform n in childgrid.transform) {
			Destroy(n.gameObject);
		}
		yield break;
	}

	/// <summary>
	/// セルの表示設定
	/// </summary>
	public void CellSetting(EpisodeData.EPISODE_TYPE type, EpisodeData data, List<EpisodeData.Episode_List> cellLists, EpisodeStateControl episodeControl, MoveParamData l_previousSceneData) {

		previousSceneData = l_previousSceneData;
		control = episodeControl;
		cellData = cellLists;
		currentEpisodeData = data;

		//表示初期化
		StartCoroutine (ResetParentGrid());
		StartCoroutine (ResetChildGrid());
		ResetOffSet ();
		childObject.SetActive (false);

		Debug.Log (type);
		// The int passed to AddCells is the category code later sent, as a string, with a
		// completed episode; for example, PERSONAL sends 4. MAIN uses the campaign cell prefab for
		// its parent rows.
		switch (type) {
		case EpisodeData.EPISODE_TYPE.MAIN:
			AddCells(campaignCell, EpisodeCell, EPISIDE, 1);
			break;
		case EpisodeData.EPISODE_TYPE.PERSONAL:
			AddCells(EpisodeCell, EpisodeCell, EPISIDE, 4);
			break;
		case EpisodeData.EPISODE_TYPE.TRAINING:
			AddCells(EpisodeCell, EpisodeCell, EPISIDE, 2);
			break;
		case EpisodeData.EPISODE_TYPE.FRIENDSHIP:
			AddCells(EpisodeCell, EpisodeCell, EPISIDE, 3);
			break;
		case EpisodeData.EPISODE_TYPE.EVENT:
			AddCells(EpisodeCell, EpisodeCell, EPISIDE, 5);
			break;
		case EpisodeData.EPISODE_TYPE.CAMPAING:
			AddCells(EpisodeCell, EpisodeCell, EPISIDE, 6);
			break;
		}
	}

	public void NotLabelHide () {
		notEpisodeLabel.SetActive (false);
	}

	/// <summary>
	/// 掲示板設定
	/// </summary>
	/// <param name="parentCell">Prefub Parent.</param>
	/// <param name="childCell">Prefub Child.</param>
	/// <param name="childSize">掲示板同士の幅.</param>
	/// <param name="episodeType">Episode type.</param>
	private void AddCells (GameObject parentCell, GameObject childCell, float childSize, int episodeType) {

		NotLabelHide ();

		// With no list, the parent view shows only the empty label and no child list is reopened.
		if (cellData == null){//cellDataがnullだったらリセット
			currentEpisodeData.isParentDrawFlg = true;
			currentEpisodeData.isChildDrawFlg = false;
			notEpisodeLabel.SetActive (true);
			DrawSetting (true, false);
			return;//リストなかったら開かない
		}

		// An empty list shows the label but still falls through, so the final DrawSetting applies
		// the stored flags.
		if (cellData.Count == 0) {
			notEpisodeLabel.SetActive (true);
		}

		//親オブジェクト
		for (int i = 0; i < cellData.Count; i++) {
			GameObject cell = ParentSet(parentgrid, parentCell, i, childSize);
			EpisodeCell childScript = cell.GetComponent<EpisodeCell>();
			childScript.EpisodeCellSetting (cellData [i].title, cellData [i].parentId, 1 == cellData[i].newFlg);

			// The for-loop variable is one variable shared by every closure, so each handler
			// captures its own copy of the row index.
			int index = i;
			childScript.indexId = i;
			// Rows with enabled 0 are shown but cannot be tapped.
			if (cellData [i].enabled == 0) {
				childScript.IsClickSetting (false);
			} else {
				//子掲示板を出す
				EventDelegate childButtonClick = new EventDelegate (delegate() {
					GameSystem.instance.cri_manager.PlaySE("common_se", "select");
					// A parent with no episodes shows the empty label and stays on the parent
					// view.
					if (cellData [index].episode.Count == 0) {
						notEpisodeLabel.SetActive (true);
						Debug.LogWarning ("Not Episode List");
						return;
					} else {
						// ID records the selected parent, so a later AddCells call with the child
						// flag set can reopen the same child list.
						currentEpisodeData.ID = index;
						//子オブジェクト
						for (int j = 0; j < cellData [index].episode.Count; j++) {
							// Child rows are appended without clearing the grid; BackButton clears
							// it when leaving the child view.
							GameObject childcell = ParentSet (childgrid, childCell, j, EPISIDE);
							EpisodeCell script = childcell.GetComponent<EpisodeCell> ();
							script.EpisodeCellSetting (cellData [currentEpisodeData.ID].episode [j].title, cellData [currentEpisodeData.ID].episode [j].episodeId, 1 == cellData[currentEpisodeData.ID].episode[j].newFlg);
							int episodeIndex = j;
							//セルがクリックできるかの判定
							if (cellData [index].episode [episodeIndex].enabled == 0) {
								script.IsClickSetting (false);
							} else {
								//クリック時のイベントを付与
								EventDelegate onClick = new EventDelegate (delegate() {
									if(isADVStart){
										return;
									}
									isADVStart = true;
									// A newFlg of 1 marks an unread episode, which goes through
									// SetEpisodeComplete with the category code, episode id and
									// script. Any other value starts the Adventure script
									// directly, returning to the Episode scene, with the screen
									// state saved in GameSystem for EpisodeManager to restore.
									if(cellData [index].episode [episodeIndex].newFlg == 1){
										GameSystem.instance.android_backkey.Reset();
										control.SetEpisodeComplete(episodeType.ToString(),
										                           cellData [index].episode [episodeIndex].episodeId.ToString(),
										                           cellData [index].episode [episodeIndex].script,
										                           currentEpisodeData,
										                           previousSceneData);
									}else{ //通常処理
										//ここでAdventures
										Adventure.AdventureData nextData = new Adventure.AdventureData();
										nextData.next_scene_name = SceneName.Episode;
										nextData.script_name = cellData [index].episode [episodeIndex].script;
										Adventure.AdventureSystem.adventure_data = nextData;
										GameSystem.instance.SetEpisodeData(currentEpisodeData);
										GameSystem.instance.android_backkey.Reset();
										GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null, previousSceneData);//次のシーンに行くよ☆
									}
									GameSystem.instance.cri_manager.PlaySE("common_se", "select");
								});
								script.gameObject.GetComponent<UIButton> ().onClick.Add (onClick);
							}
						}
						currentEpisodeData.isParentDrawFlg = false;
						currentEpisodeData.isChildDrawFlg = true;
						DrawSetting (false, true);
						return;
					}
				});
				UIButton bottonScript = cell.gameObject.GetComponent<UIButton> ();
				bottonScript.onClick.Add (childButtonClick);
			}
			
		}
		// Flags restored from an earlier visit reopen the child list of the saved parent. These
		// handlers repeat those of a tapped parent but index by currentEpisodeData.ID.
		if (currentEpisodeData.isChildDrawFlg){
			for (int j = 0; j < cellData [currentEpisodeData.ID].episode.Count; j++) {
				GameObject childcell = ParentSet (childgrid, childCell, j, childSize);//お子さんを召喚
				EpisodeCell script = childcell.GetComponent<EpisodeCell> ();//Script取得
				script.EpisodeCellSetting (cellData [currentEpisodeData.ID].episode [j].title, cellData [currentEpisodeData.ID].episode [j].episodeId, 1 == cellData[currentEpisodeData.ID].episode[j].newFlg);//番号セット
				int episodeIndex = j;
				//セルがクリックできるかの判定
				if (cellData [currentEpisodeData.ID].episode [episodeIndex].enabled == 0) {
					script.IsClickSetting (false);
				} else {
					//クリック時のイベントを付与
					EventDelegate onClick = new EventDelegate (delegate() {
						if(isADVStart){
							return;
						}
						isADVStart = true;
						GameSystem.instance.cri_manager.PlaySE("common_se", "select");
						if(cellData [currentEpisodeData.ID].episode [episodeIndex].newFlg == 1){
							GameSystem.instance.android_backkey.Reset();
							control.SetEpisodeComplete(episodeType.ToString(),
							                           cellData [currentEpisodeData.ID].episode [episodeIndex].episodeId.ToString(),
							                           cellData [currentEpisodeData.ID].episode [episodeIndex].script,
							                           currentEpisodeData,
							                           previousSceneData);
						}else{ //通常処理
							Adventure.AdventureData nextData = new Adventure.AdventureData();
							nextData.next_scene_name = SceneName.Episode;
							nextData.script_name = cellData [currentEpisodeData.ID].episode [episodeIndex].script;
							Adventure.AdventureSystem.adventure_data = nextData;
							GameSystem.instance.SetEpisodeData(currentEpisodeData);
							GameSystem.instance.android_backkey.Reset();
							GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null, previousSceneData);//次のシーンに行くよ☆
						}
					});
					script.gameObject.GetComponent<UIButton> ().onClick.Add (onClick);
				}
			}
		}else if(previousSceneData != null){
			currentEpisodeData.ID = previousSceneData.characterId - 1;
			for (int j = 0; j < cellData [previousSceneData.characterId - 1].episode.Count; j++) {
				GameObject childcell = ParentSet (childgrid, childCell, j, childSize);//お子さんを召喚
				EpisodeCell script = childcell.GetComponent<EpisodeCell> ();//Script取得
				script.EpisodeCellSetting (cellData [previousSceneData.characterId - 1].episode [j].title, cellData [previousSceneData.characterId - 1].episode [j].episodeId, 1 == cellData[previousSceneData.characterId - 1].episode[j].newFlg);//番号セット
				int episodeIndex = j;
				//セルがクリックできるかの判定
				if (cellData [previousSceneData.characterId - 1].episode [episodeIndex].enabled == 0) {
					script.IsClickSetting (false);
				} else {
					//クリック時のイベントを付与
					EventDelegate onClick = new EventDelegate (delegate() {
						if(isADVStart){
							return;
						}
						isADVStart = true;
						GameSystem.instance.cri_manager.PlaySE("common_se", "select");
						if(cellData [previousSceneData.characterId - 1].episode [episodeIndex].newFlg == 1){
							control.SetEpisodeComplete(episodeType.ToString(),
							                           cellData [previousSceneData.characterId - 1].episode [episodeIndex].episodeId.ToString(),
							                           cellData [previousSceneData.characterId - 1].episode [episodeIndex].script,
							                           currentEpisodeData,
							                           previousSceneData);
						}else{ //通常処理
							Adventure.AdventureData nextData = new Adventure.AdventureData();
							nextData.next_scene_name = SceneName.Episode;
							nextData.script_name = cellData [previousSceneData.characterId - 1].episode [episodeIndex].script;
							Adventure.AdventureSystem.adventure_data = nextData;
							GameSystem.instance.SetEpisodeData(currentEpisodeData);
							GameSystem.instance.android_backkey.Reset();
							GameSystem.instance.scene_manager.NextScene(SceneName.Adventure, null, previousSceneData);//次のシーンに行くよ☆
						}
					});
					script.gameObject.GetComponent<UIButton> ().onClick.Add (onClick);
					// The child view is selected only once an enabled episode is found, so a list
					// whose episodes are all disabled stays on the parent view.
					currentEpisodeData.isParentDrawFlg = false;
					currentEpisodeData.isChildDrawFlg = true;
				}
			}
		}
		// Applies whichever view the flags now name.
		DrawSetting (currentEpisodeData.isParentDrawFlg, currentEpisodeData.isChildDrawFlg);
	}

	/// <summary>
	/// 位置合わせ
	/// </summary>
	private GameObject ParentSet (GameObject parent, GameObject chald, int index, float displacePos) {
		// NGUITools.AddChild creates the prefab under the grid. The scale is reset and the row is
		// placed downward by index; for example, index 3 with spacing 110 gives y = -330.
		GameObject obj = NGUITools.AddChild (parent, chald);
		obj.transform.localScale = Vector3.one;
		Vector3 position = obj.transform.localPosition;
		position.y = -index * displacePos;
		obj.transform.localPosition = position;
		return obj;
	}

	//子が描画されているか
	public bool ischildDraw () {
		// activeSelf reads the object's own active flag, not whether a parent object is hidden.
		return childObject.activeSelf;
	}

	//親が描画されているか
	public bool isParantDraw () {
		return parentObject.activeSelf;
	}
}
