/*
 * Builds and lays out the stage banners for the chapter picked on the quest select screen, and
 * does so only while the QuestSelectCtrl created in Start reports the STAGE select state. Update
 * runs a small state machine. START_WAIT picks the matching entries from
 * QuestSelectParam.bannerData and creates each banner with its base strip, AP label, boss label
 * and one icon per defeated and remaining boss, then calls SetBanner for the final layout and
 * click handlers. ANIMATION slides the title label in over a few frames, and DISP then idles.
 * OnBack destroys what START_WAIT created, resets the label, timer and state, and switches the
 * select state back to CHAPTER. The per-banner arrays are parallel and share the indexing of
 * banner_index_, so SetBanner and OnBack rely on START_WAIT having filled them.
 */
using UnityEngine;
using System;

/// <summary>
/// 章のステージ選択の処理
/// </summary>
public class QuestStageSelectCtrl : MonoBehaviour {
	/// <summary>
	/// ステージバナー
	/// </summary>
	[SerializeField]
	private GameObject banner_;
	/// <summary>
	/// ステージバナー底
	/// </summary>
	[SerializeField]
	private GameObject banner_base_;
	/// <summary>
	/// ステージ選択アトラス
	/// </summary>
	[SerializeField]
	private UIAtlas quest_select_atlas;
	/// <summary>
	/// ボスラベル
	/// </summary>
	[SerializeField]
	private GameObject BossLabel;
	/// <summary>
	/// 撃破済み
	/// </summary>
	[SerializeField]
	private GameObject Boss_Break;
	/// <summary>
	/// ボスに挑戦
	/// </summary>
	[SerializeField]
	private GameObject Boss_Alive;
	/// <summary>
	/// 消費APデータ
	/// </summary>
	[SerializeField]
	private GameObject UsedAPData;
	/// <summary>
	/// ステージリストリスト
	/// </summary>
	[SerializeField]
	private GameObject stage_list;
	/// <summary>
	/// スクロールパネル
	/// </summary>
	[SerializeField]
	private GameObject scroll_view;
	/// <summary>
	/// 戻るボタン
	/// </summary>
	[SerializeField]
	private UISprite BackButton;
	/// <summary>
	/// 戻るボタン
	/// </summary>
	[SerializeField]
	private UISprite OldBackButton;
	/// <summary>
	/// ステージ選択文字
	/// </summary>
	[SerializeField]
	private UILabel StageSelectLabel;

	/// <summary>
	///	サブボス情報
	/// </summary>
	public class boss_data {
		/// <summary>
		/// 撃破済み画像格納用
		/// </summary>
		public GameObject[] boss_break_prefab_;
		/// <summary>
		/// ボスに挑戦画像格納用
		/// </summary>
		public GameObject[] boss_alive_prefab_;
	}

	/// <summary>
	/// クエスト全体の制御
	/// </summary>
	private QuestSelectCtrl quest;
	/// <summary>
	/// ステージの状態
	/// </summary>
	private STAGE_STATE state;
	/// <summary>
	/// ステージバナー生成用
	/// </summary>
	private GameObject[] banner_prefab_ = null;
    /// <summary>
    /// ステージバナー底生成用
    /// </summary>
    private GameObject[] banner_base_prefab_ = null;
    /// <summary>
    /// ボスラベル生成用
    /// </summary>
    private GameObject[] boss_label_prefab_ = null;
    /// <summary>
    /// ボス画像生成用
    /// </summary>
    private boss_data[] boss_prefab_;
    /// <summary>
    /// 消費APラベル生成用
    /// </summary>
    private GameObject[] used_ap_prefab_ = null;
    /// <summary>
    /// Defeated-boss count per banner, computed as BossMax minus RemainingBoss, indexed like
    /// banner_prefab_.
    /// </summary>
    private int[] boss_break_num;
    /// <summary>
    /// Remaining-boss count per banner, taken straight from RemainingBoss.
    /// </summary>
    private int[] boss_alive_num;
    /// <summary>
    /// Positions in QuestSelectParam.bannerData whose ChapterID matches the displayed chapter;
    /// entry i here is the data source for banner i in every per-banner array.
    /// </summary>
    private System.Collections.Generic.List<int> banner_index_ = new System.Collections.Generic.List<int>();
    /// <summary>
    /// カウント用
    /// </summary>
    private int nTimer = 0;

	/// <summary>
	/// 状態列挙
	/// </summary>
	private enum STAGE_STATE {
		/// <summary>
		/// START_WAIT builds everything on the next STAGE-state frame, ANIMATION slides the label
		/// in, and DISP has no case in Update, so nothing runs per frame until OnBack resets to
		/// START_WAIT.
		/// </summary>
		START_WAIT,
		ANIMATION,
		DISP,
	}

	#region func

	// Use this for initialization
	void Awake()
	{
		// The title label stays hidden until START_WAIT has built the banners and enables it.
		StageSelectLabel.enabled = false;
	}

    /// <summary>
    /// 初期化
    /// </summary>
    // Use this for initialization
	void Start ()
    {
		// Update and OnBack both return early unless this instance reports the STAGE select state.
		quest = new QuestSelectCtrl();
		BackButton.enabled = false;

		// The scroll view stays inactive unless START_WAIT finds more than one banner.
		scroll_view.SetActive(false);
	}

    /// <summary>
    /// 更新
    /// </summary>
	// Update is called once per frame
	void Update ()
    {
		if (!quest.IsSelectState(QuestSelectCtrl.SELECT_STATE.STAGE))
        {
			return;
		}

		switch(state)
		{
			case STAGE_STATE.START_WAIT:
				int banner_max_num = 0;
				// START_WAIT runs again after every OnBack, so the previous chapter's indices must
				// be dropped first.
				banner_index_.Clear();
				// Example: with six bannerData entries where entries 1, 2 and 4 match the chapter,
				// banner_max_num ends at 3 and banner_index_ is [1, 2, 4].
				for (int i = 0; i < QuestSelectParam.bannerData.Length; i++)
				{
					if (QuestSelectParam.bannerData[i].ChapterID == QuestSelectParam.select_param.DispChapterStage)
					{
						banner_max_num ++;
						banner_index_.Add(i);
					}
				}
				// ステージカード位置補正
				if (scroll_view.GetComponent<SpringPanel>())
				{
					// The spring panel is turned off and the panel's clip offset and position are
					// set to fixed values before the new banners are added under it.
					scroll_view.GetComponent<SpringPanel>().enabled = false;
					scroll_view.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 5.0f);
					scroll_view.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				Debug.Log(scroll_view.GetComponent<UIPanel>().clipOffset);

				banner_prefab_ = new GameObject[banner_max_num];
                banner_base_prefab_ = new GameObject[banner_max_num];

                boss_label_prefab_ = new GameObject[banner_max_num];

                boss_break_num = new int[banner_max_num];
                for (int i = 0; i < banner_max_num; i++)
                {
                    // Example: BossMax 3 and RemainingBoss 1 give 2 defeated bosses for that
                    // banner.
                    boss_break_num[i] = QuestSelectParam.bannerData[banner_index_[i]].BossMax - QuestSelectParam.bannerData[banner_index_[i]].RemainingBoss;
                }

                boss_alive_num = new int[banner_max_num];
                for (int i = 0; i < banner_max_num; i++)
                {
                    boss_alive_num[i] = QuestSelectParam.bannerData[banner_index_[i]].RemainingBoss;
                }

                boss_prefab_ = new boss_data[banner_max_num];
                for (int i = 0; i < banner_max_num; i++)
                {
                    boss_prefab_[i] = new boss_data();
                    // A count of zero gives an empty array, so the icon loops below and in
                    // SetBanner and OnBack simply skip that banner.
                    boss_prefab_[i].boss_break_prefab_ = new GameObject[boss_break_num[i]];
                    boss_prefab_[i].boss_alive_prefab_ = new GameObject[boss_alive_num[i]];
                }

                used_ap_prefab_ = new GameObject[banner_max_num];

                GameObject list_obj = null;
                // Only with two or more banners do they go under the scroll view. A single banner
                // goes under stage_list, and the scroll view stays inactive.
                if (banner_max_num > 1)
                {
                    list_obj = scroll_view;
                    scroll_view.SetActive(true);
                }
                else
                {
                    list_obj = stage_list;
                }

				for (int i = 0; i < banner_max_num; i++)
				{
					banner_prefab_[i] = NGUITools.AddChild(list_obj, banner_);
					banner_prefab_[i].GetComponent<UISprite>().atlas = quest_select_atlas;
					banner_prefab_[i].GetComponent<UISprite>().spriteName = QuestSelectParam.bannerData[banner_index_[i]].BannerName;

                    // The base strip, AP label, boss label and boss icons are children of the
                    // banner, so the local positions SetBanner gives them are relative to the
                    // banner.
                    banner_base_prefab_[i] = NGUITools.AddChild(banner_prefab_[i], banner_base_);

                    used_ap_prefab_[i] = NGUITools.AddChild(banner_prefab_[i], UsedAPData);
					
                    //ボスラベルの表示調整
                    boss_label_prefab_[i] = NGUITools.AddChild(banner_prefab_[i], BossLabel);
                    boss_label_prefab_[i].GetComponent<UISprite>().depth = 5;

					// The boss label prefab needs a child named "BossLabel". Its depth of 6 draws
					// the text above the label sprite at depth 5.
					UILabel boss_label2 = boss_label_prefab_[i].transform.FindChild("BossLabel").GetComponent<UILabel>();
					boss_label2.depth = 6;

                    //撃破済みボスGameObject
                    for (int j = 0; j < boss_break_num[i]; j++)
                    {
                        boss_prefab_[i].boss_break_prefab_[j] = NGUITools.AddChild(banner_prefab_[i], Boss_Break);
                        // These are provisional positions spaced 37 apart from x 80. SetBanner
                        // overwrites them.
                        boss_prefab_[i].boss_break_prefab_[j].transform.localPosition = new Vector3(80 + 37 * j, 3);
                    }

					//撃破していないボスGameObject
					for (int j = 0; j < boss_alive_num[i]; j++)
					{
						boss_prefab_[i].boss_alive_prefab_[j] = NGUITools.AddChild(banner_prefab_[i], Boss_Alive);
						// Remaining-boss icons continue after the defeated ones. With 2 defeated,
						// the first remaining icon sits at 80 + 37 * 2 = 154.
						boss_prefab_[i].boss_alive_prefab_[j].transform.localPosition = new Vector3(80 + 37 * (j + boss_break_num[i]), 3);
					}
				}

				StageSelectLabel.enabled = true;
				// This is the x the ANIMATION step slides from. OnBack restores the same value so
				// the slide repeats on the next entry.
				StageSelectLabel.transform.localPosition = new Vector3(-824.88f, 241.43f);

				// SetBanner reads every per-banner array, so it has to run after all of them are
				// filled above.
				SetBanner();

				BackButton.enabled = true;
				// The two back buttons are swapped here, and OnBack swaps them back.
				OldBackButton.enabled = false;
				state = STAGE_STATE.ANIMATION;
				break;
			case STAGE_STATE.ANIMATION:
				Vector3 label_pos = StageSelectLabel.transform.localPosition;
				// Each frame adds 164.976, clamped at 30. Five steps take x from -824.88 to
				// exactly 0, and the sixth is clamped to 30, which is the same frame nTimer passes
				// 5.
				label_pos.x += 164.976f;
				if (label_pos.x > 30.0f)
				{
					label_pos.x = 30.0f;
				}
				StageSelectLabel.transform.localPosition = label_pos;

				nTimer ++;
				// nTimer is only reset in OnBack, so a second animation relies on OnBack having
				// run.
				if (nTimer > 5)
				{
					state = STAGE_STATE.DISP;
				}
				break;
		}
	}

    /// <summary>
    /// Applies the final layout, texts and click handler to every banner START_WAIT created,
    /// walking the parallel arrays by the same index i.
    /// </summary>
    private void SetBanner() {
		for (int i = 0; i < banner_prefab_.Length; i++)
		{
			UISprite banner2 = banner_prefab_[i].GetComponent<UISprite>();
			banner2.depth = 5;
			// Banners are stacked 300 units apart: banner 0 at y 80, banner 1 at -220, banner 2 at
			// -520.
			banner2.transform.localPosition = new Vector3(23, 80 - 300 * i);
			UILabel text2 = banner2.transform.FindChild("Top_Left").GetComponent<UILabel>();
			text2.depth = 6;
			text2.text = QuestSelectParam.bannerData[banner_index_[i]].ChapterID + "章";
			text2 = banner2.transform.FindChild("Center_Center").GetComponent<UILabel>();
			text2.depth = 6;
			text2.text = QuestSelectParam.bannerData[banner_index_[i]].StageBannerName;
			text2 = banner2.transform.FindChild("Bottom_Right").GetComponent<UILabel>();
			text2.depth = 6;
			// Pads stage IDs below 10 to two digits, so 7 shows as 07 while 12 shows unchanged.
			if (QuestSelectParam.bannerData[banner_index_[i]].StageID < 10)
			{
				text2.text = "ステージ　0" + QuestSelectParam.bannerData[banner_index_[i]].StageID;
			}
			else
			{
				text2.text = "ステージ　" + QuestSelectParam.bannerData[banner_index_[i]].StageID;
			}
			// The handler captures nothing from the loop, so every banner plays the same select
			// sound and loads the Quest scene. No per-banner stage choice is stored here.
			EventDelegate on_click = new EventDelegate(new EventDelegate.Callback(() => {
				GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
				GameSystem.instance.scene_manager.NextScene(SceneName.Quest);
			}));
			banner2.GetComponent<UIButton>().onClick.Add(on_click);
			// 消費AP表示を調整
			GameObject ap2 = used_ap_prefab_[i].transform.FindChild("UsedAP").gameObject;
			// GetComponents returns every UILabel on the object, and only the first one is used.
			UILabel[] label_ap = ap2.GetComponents<UILabel>();
			label_ap[0].transform.localPosition = new Vector3(-354f, -128f);
			label_ap[0].depth = 6;
			ap2 = used_ap_prefab_[i].transform.FindChild("APNum").gameObject;
			label_ap = ap2.GetComponents<UILabel>();
			label_ap[0].depth = 5;
			label_ap[0].text = ""+QuestSelectParam.bannerData[banner_index_[i]].UseAP;
			label_ap[0].transform.localPosition = new Vector3(-275f, -129f);

			//ボスラベルの表示調整
			boss_label_prefab_[i].transform.localPosition = new Vector3(-186f, -129f);

            //ボス表示調整
			if (boss_break_num[i] > 0)
			{
				// Defeated icons are re-laid from x -110 with a spacing of 40: j = 0 at -110 and j
				// = 1 at -70.
				for (int j = 0; j < boss_break_num[i]; j++)
				{
					boss_prefab_[i].boss_break_prefab_[j].transform.localPosition = new Vector3(-110 + j * 40, -126);
				}
			}

			if (boss_alive_num[i] > 0)
			{
				for (int j = 0; j < boss_alive_num[i]; j++)
				{
					// Remaining icons follow the defeated ones. With 2 defeated, the first
					// remaining icon is at -110 + 40 * 2 = -30.
					boss_prefab_[i].boss_alive_prefab_[j].transform.localPosition = new Vector3(-110 + 40 * (j + boss_break_num[i]), -126);
				}
			}

			//ステージバナー下部地色帯表示調整
			banner_base_prefab_[i].GetComponent<UISprite>().depth = 4;
			// Depth 4 draws the base strip beneath the banner sprite at depth 5.
			banner_base_prefab_[i].GetComponent<UISprite>().transform.localPosition = new Vector3(0, -21);
		}
	}

    /// <summary>
    /// 戻る
    /// </summary>
    public void OnBack ()
    {
		if (!quest.IsSelectState(QuestSelectCtrl.SELECT_STATE.STAGE))
        {
			return;
		}

		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false, 0);

		// Tears down every object START_WAIT created, using the same per-banner counts that sized
		// the arrays.
		for (int i = 0; i < banner_prefab_.Length; i++)
		{
			Destroy(banner_prefab_[i]);
			Destroy(banner_base_prefab_[i]);
            if (boss_break_num[i] > 0)
            {
                for (int j = 0; j < boss_break_num[i]; j++)
                {
                    Destroy(boss_prefab_[i].boss_break_prefab_[j]);
                }
            }

            for (int j = 0; j < boss_alive_num[i]; j++)
            {
                Destroy(boss_prefab_[i].boss_alive_prefab_[j]);
            }

			Destroy(boss_label_prefab_[i]);
			Destroy(used_ap_prefab_[i]);
		}

		BackButton.enabled = false;

		scroll_view.SetActive(false);

		OldBackButton.enabled = true;

		// Returning to START_WAIT makes the next frame in STAGE state rebuild banners for whatever
		// chapter is then selected.
		state = STAGE_STATE.START_WAIT;
		StageSelectLabel.transform.localPosition = new Vector3(-824.88f, 241.43f);
		nTimer = 0;

		// Handing the state back to CHAPTER makes Update and OnBack return early until the stage
		// state is entered again.
		quest.SetSelectState(QuestSelectCtrl.SELECT_STATE.CHAPTER);
	}

	/// <summary>
	/// Clears the select-animation flag in QuestSelectParam and starts a fixed script on a new
	/// QuestCtrl. The obj argument is not read.
	/// </summary>
	public void OnGotoQuest(UnityEngine.Object obj)
	{
		QuestCtrl questcontrol = new QuestCtrl();

		QuestSelectParam.select_param.bAnimation = false;
		questcontrol.StartScript("adv_event_0001");
	}

	#endregion
}
