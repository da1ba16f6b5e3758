/*
 * Drives the quest top screen as a per-frame state machine that runs only while the shared
 * QuestSelectParam state is MAIN_TOP. It fills QuestSelectParam.bannerData and builds the banner,
 * buttons, boss markers and tabs from the last banner entry. The banner graphic and its labels are
 * filled a frame apart, then the panel grows in and the buttons are enabled. The tab and list
 * handlers send the machine back to CONNECT_WAIT to rebuild from the data already loaded, and the
 * list handler also hands control to QuestSelectList by switching the shared state. bAnimation
 * records that the intro has played, so later rebuilds skip it.
 */
using UnityEngine;
using System.Collections;

public class QuestMainCtrl : MonoBehaviour {
	/// <summary>
	/// Update advances at most one step per frame. DISP has no case, so the machine idles there
	/// until a handler resets it to CONNECT_WAIT.
	/// </summary>
	private enum MAIN_STATE {
		START_CONNECT,
		CONNECT_WAIT,
		LOAD,
		LOAD_WAIT,
		SETTING,
		ANIMATION,
		DISP,
	};

	/// <summary>
	/// Values index button_prefab, and BUTTON_MAX is the count, 2, which matches that array's
	/// length.
	/// </summary>
	private enum BUTTON {
		BUTTON_LIST,
		BUTTON_START,
		BUTTON_MAX,
	};

	/// <summary>
	/// Values index tab_prefab_ and are compared with TabType and with each banner's nTypeID in
	/// SetTab. TAB_MAX equals the array length of 3.
	/// </summary>
	private enum TAB {
		TAB_MAIN,
		TAB_DAILY,
		TAB_EVENT,
		TAB_MAX,
	};

	private QuestSelectCtrl quest;
	private MAIN_STATE state;

	private GameObject banner_prefab;
	/// <summary>
	/// Both buttons are created on the first CONNECT_WAIT pass and then reused across rebuilds by
	/// deactivating and reactivating them.
	/// </summary>
	private GameObject[] button_prefab = new GameObject[2];
	/// <summary>
	/// Markers for defeated and remaining bosses. Both arrays are reallocated on every CONNECT_WAIT
	/// pass and their objects are destroyed in OnQuestList.
	/// </summary>
	private GameObject[] boss_break_prefab;
	private GameObject[] boss_alive_prefab;

	[SerializeField]
	private GameObject	banner_;
	[SerializeField]
	private GameObject	quest_button_;
	[SerializeField]
	private GameObject[]	tab_prefab_ = new GameObject[3];
	[SerializeField]
	private UISprite	BG_;
	public GameObject	boss_break_;
	public GameObject	boss_alive_;

	public GameObject	Boss;
	public GameObject	Progress;
	public GameObject	UsedAPData;

	public UIAtlas		quest_select_atlas;
	public UIAtlas		commn_window;

	public GameObject	banner_base;

	public GameObject _QuestPlayerInfo;

	[SerializeField]
	private	GameObject				SelectMainParent;

	[SerializeField]
	private UISprite BackBtn;		//戻るボタン

	/// <summary>
	/// Selected tab, seeded from the shared DispState when the component is created. OnQuestList
	/// writes it back there so the tab survives the trip to the list screen.
	/// </summary>
	private int TabType = QuestSelectParam.select_param.DispState;

	private QuestSelectParam.BannerData new_data;

	/// <summary>
	/// Counts intro animation frames. Only OnQuestList resets it to 0.
	/// </summary>
	int nTimer;

	#region MonoBehaviour
	/// <summary>
	/// Hides every tab before the first frame, so that SetTab can later reactivate only the tabs
	/// that have matching banner data.
	/// </summary>
	private void Awake(){
		for(int i=0;i<tab_prefab_.Length;i++){
			tab_prefab_[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// quest.Init resets the shared state to MAIN_TOP and the main tab, so Update starts its work
	/// on the first frame.
	/// </summary>
	void Start () {
		quest = new QuestSelectCtrl();
		quest.Init();
		SetDisp(false);
		state = MAIN_STATE.START_CONNECT;
	}
	
	void Update () {
		//クエスト以外ではreturn
		if(!quest.IsSelectState((int)QuestSelectParam.STATE.MAIN_TOP)){
			return;
		}
		
		switch(state){
		case MAIN_STATE.START_CONNECT:
			// StartCoroutine runs Connection synchronously up to its yield, so bannerData is
			// filled before the next frame reads it. The assignment below then replaces the DISP
			// value the coroutine wrote.
			StartCoroutine(Connection());
			state = MAIN_STATE.CONNECT_WAIT;
			break;
		case MAIN_STATE.CONNECT_WAIT:
			// Shows the last banner entry. With the two entries Connection writes, that is chapter
			// 1 stage 2, with 5 of 5 bosses left, progress 0 and 3 AP.
			new_data = QuestSelectParam.bannerData[QuestSelectParam.bannerData.Length-1];
			if(banner_prefab == null){
				banner_prefab = NGUITools.AddChild(SelectMainParent, banner_);
			}
			else{
				banner_prefab.SetActive(true);
			}
			
			// Buttons are instantiated only on the first pass and are merely reactivated on later
			// rebuilds.
			for(int i=0;i<(int)BUTTON.BUTTON_MAX;i++){
				if(button_prefab[i] == null){
					button_prefab[i] = NGUITools.AddChild(SelectMainParent, quest_button_);
					switch(i){
					case (int)BUTTON.BUTTON_LIST:
						button_prefab[i].GetComponent<UISprite>().spriteName = "quest_button_select";
						break;
					case (int)BUTTON.BUTTON_START:
						//進行状況
						if(new_data.BossMax == new_data.RemainingBoss
						   && new_data.progress == 0){
							// The start sprite is used only when no boss is defeated and progress
							// is 0; otherwise the restart sprite is used. SetButton repeats this
							// choice.
							button_prefab[i].GetComponent<UISprite>().spriteName = "quest_button_start";
						}
						else{
							button_prefab[i].GetComponent<UISprite>().spriteName = "quest_button_restart";
						}
						break;
					}
					button_prefab[i].GetComponent<UISprite>().MakePixelPerfect();
				}
				else{
					button_prefab[i].SetActive(true);
				}
			}
			// The counts split the boss row: BossMax 5 and RemainingBoss 5 give 0 defeated and 5
			// alive markers.
			boss_break_prefab = new GameObject[new_data.BossMax - new_data.RemainingBoss];
			boss_alive_prefab = new GameObject[new_data.RemainingBoss];
			for(int i=0;i<boss_break_prefab.Length;i++){
				if(boss_break_prefab[i] == null){
					boss_break_prefab[i] = NGUITools.AddChild(Boss,boss_break_);
					// Markers sit 37 units apart starting at x = 80, with defeated ones first.
					// Alive ones continue after them, so five alive markers land at 80, 117, 154,
					// 191 and 228.
					boss_break_prefab[i].transform.localPosition = new Vector3(80+37*i,-2);
				}else{
					boss_break_prefab[i].SetActive(true);
				}
			}
			for(int i=0;i<boss_alive_prefab.Length;i++){
				if(boss_alive_prefab[i] == null){
					boss_alive_prefab[i] = NGUITools.AddChild(Boss,boss_alive_);
					boss_alive_prefab[i].transform.localPosition = new Vector3(80+37*(i+boss_break_prefab.Length),-2);
				}else{
					boss_alive_prefab[i].SetActive(true);
				}
			}
			// On the first showing the panel starts at zero scale so that ANIMATION can grow it to
			// full size.
			if(QuestSelectParam.select_param.bAnimation == false){
				SelectMainParent.transform.localScale = new Vector3(0.0f,0.0f,1.0f);
			}
			Boss.SetActive(true);
			Progress.SetActive(true);
			UsedAPData.SetActive(true);
			banner_base.SetActive(true);
			BG_.width = 952;
			BG_.height = 619;

			// The player level label is found through the child names Level and then Num, and is
			// set to 1.
			UILabel	playerlv = _QuestPlayerInfo.transform.FindChild("Level").gameObject.transform.FindChild("Num").gameObject.GetComponent<UILabel>();
			playerlv.text = "1";

			state = MAIN_STATE.LOAD;
			break;
		case MAIN_STATE.LOAD:
			// Assigns the atlas and banner sprite here, one frame before SETTING fills in the
			// banner's labels and layout.
			GraphicsSet(banner_prefab.GetComponent<UISprite>(), quest_select_atlas, new_data.BannerName);
			state = MAIN_STATE.LOAD_WAIT;
			break;
		case MAIN_STATE.LOAD_WAIT:
			//取得待ち(たまに取得待ちが必要だった(実機))
			state = MAIN_STATE.SETTING;
			break;
		case MAIN_STATE.SETTING:
			SetBanner();
			SetButton();

			// The progress marker moves 5.46 units per progress point from x = 116, so progress 0
			// gives 116 and progress 100 gives 662.
			GameObject x = Progress.transform.FindChild("ProgressChara").gameObject;
			Vector3 x_pos = x.transform.localPosition;
			x_pos.x = 116+5.46f*new_data.progress;
			x.transform.localPosition = x_pos;

			GameObject progressnum = x.transform.FindChild("ParsentNum").gameObject;
			//進行度
			progressnum.GetComponent<UILabel>().text = new_data.progress+"";

			GameObject useap = UsedAPData.transform.FindChild("APNum").gameObject;
			useap.GetComponent<UILabel>().text = ""+new_data.UseAP;
			
			this._QuestPlayerInfo.GetComponent<Common.MenuUIBase>().showUI(null);
			state = MAIN_STATE.ANIMATION;
			SetDisp(true);
			// SetTab runs while bAnimation is still false on a first showing, which it needs in
			// order to attach the tab click handlers. ANIMATION sets the flag afterwards.
			SetTab();
			break;
		case MAIN_STATE.ANIMATION:
			// Each frame slides the tabs right by 44 units, capped at x = -519, and grows the
			// panel by 0.1, capped at 1. This continues until nTimer exceeds 10, which takes 11
			// frames. If the intro already played, nTimer jumps to 15 and the finish happens at
			// once.
			if(QuestSelectParam.select_param.bAnimation == false){
				for(int i=0;i<tab_prefab_.Length;i++){
					Vector3 pos = tab_prefab_[i].transform.localPosition;
					pos.x+=44;
					if(pos.x > -519.0f){
						pos.x = -519;
					}
					tab_prefab_[i].transform.localPosition = pos;
				}
				
				Vector3 scale=SelectMainParent.transform.localScale;
				scale.x += 0.1f;
				scale.y += 0.1f;
				if(scale.x > 1.0f){
					scale.x = 1.0f;
					scale.y = 1.0f;
				}
				SelectMainParent.transform.localScale = scale;
				nTimer++;
			}else{
				nTimer=15;
			}
			
			if(nTimer>10){
				// SetButton leaves the buttons disabled until the intro ends, so they cannot be
				// pressed mid-animation. Setting bAnimation makes later rebuilds skip both the
				// intro and the tab handler attachment.
				for(int i=0;i<(int)BUTTON.BUTTON_MAX;i++){
					quest.SetCollider(button_prefab[i].GetComponent<UISprite>(), true);
				}
				QuestSelectParam.select_param.bAnimation = true;
				state = MAIN_STATE.DISP;
			}
			break;
		}
	}
	#endregion
	
	#region PUBLIC

	/// <summary>
	/// Copies the shown banner's AP cost, chapter and stage into QuestParamData, first clearing the
	/// saved progress when a boss result is pending. It clears bAnimation so the intro plays on the
	/// next visit. The move to the Quest scene is attached as an extra click handler on the start
	/// button instead of being called here.
	/// </summary>
	public void OnGotoQuest(){
		GameSystem.instance.cri_manager.PlaySE("common_se", "select", null);
		SetDisp(false);
		//QuestParamData
		if(QuestParamData.param.bBossResult == true){
			QuestParamData.param.nNowProgress_ = 0;
			QuestParamData.param.bBossResult = false;
		}
		QuestParamData.param.nUseAp_ = new_data.UseAP;
		QuestParamData.param.Chapter_id = new_data.ChapterID;
		QuestParamData.param.Stage_id = new_data.StageID;
		//遷移先をタブの初期状態
		TabType = 0;
		
		EventDelegate ev = new EventDelegate(()=>{
			GameSystem.instance.scene_manager.NextScene(SceneName.Quest,null);
		} );
		button_prefab[(int)BUTTON.BUTTON_START].GetComponent<UIButton>().onClick.Add(ev);
		QuestSelectParam.select_param.bAnimation = false;
	}

	/// <summary>
	/// Setting the shared state to MAIN_LIST stops this Update and lets QuestSelectList take over.
	/// When QuestSelectList sets MAIN_TOP again, the CONNECT_WAIT set here rebuilds the screen from
	/// the existing bannerData, with nTimer back at 0.
	/// </summary>
	public void OnQuestList(UnityEngine.Object obj){
		GameSystem.instance.cri_manager.PlaySE("common_se", "next", null);
		SetDisp(false);
		//画面遷移
		quest.SetSelectState((int)QuestSelectParam.STATE.MAIN_LIST);
		
		//遷移先の状態のために現在状態入れる
		QuestSelectParam.select_param.DispState = TabType;
		
		//コールバックやり直し
		state = MAIN_STATE.CONNECT_WAIT;
		nTimer = 0;
		
		//プレハブ破棄とBOSS分
		banner_prefab.SetActive(false);
		for(int i=0;i<tab_prefab_.Length;i++){
			if(tab_prefab_[i] == null){
				continue;
			}
			tab_prefab_[i].SetActive(false);
		}
		for(int i=0;i<(int)BUTTON.BUTTON_MAX;i++){
			button_prefab[i].SetActive(false);
			// Drops the first click handler of each button. SetButton clears and re-adds the
			// handlers on the rebuild anyway.
			button_prefab[i].GetComponent<UIButton>().onClick.RemoveAt(0);
		}
		// Boss markers are destroyed rather than hidden, because CONNECT_WAIT allocates fresh
		// arrays and creates new markers.
		for(int i=0;i<boss_break_prefab.Length;i++){
			Destroy(boss_break_prefab[i]);
		}
		for(int i=0;i<boss_alive_prefab.Length;i++){
			Destroy(boss_alive_prefab[i]);
		}
		Boss.SetActive(false);
		Progress.SetActive(false);
		UsedAPData.SetActive(false);
		banner_base.SetActive(false);
	}

	/// <summary>
	/// The tab handlers only change TabType and restart from CONNECT_WAIT. bannerData is not
	/// refilled, so the same last entry is shown with the new tab highlighted.
	/// </summary>
	public void OnMain(UnityEngine.Object obj){
		GameSystem.instance.cri_manager.PlaySE("common_se", "select", null);
		//メインタブ
		TabType = (int)TAB.TAB_MAIN;
		//コールバックのみやり直し
		state = MAIN_STATE.CONNECT_WAIT;
	}
	
	/// <summary>
	/// Same rebuild as OnMain, with the daily tab selected.
	/// </summary>
	public void OnDaily(UnityEngine.Object obj){
		GameSystem.instance.cri_manager.PlaySE("common_se", "select", null);
		//デイリータブ
		TabType = (int)TAB.TAB_DAILY;
		//コールバックのみやり直し
		state = MAIN_STATE.CONNECT_WAIT;
	}
	
	/// <summary>
	/// Same rebuild as OnMain, with the event tab selected.
	/// </summary>
	public void OnEvent(UnityEngine.Object obj){
		GameSystem.instance.cri_manager.PlaySE("common_se", "select", null);
		//イベントタブ
		TabType = (int)TAB.TAB_EVENT;
		//コールバックのみやり直し
		state = MAIN_STATE.CONNECT_WAIT;
	}
	
	/// <summary>
	/// Clears bAnimation and TabType so the next visit replays the intro on the main tab. It
	/// disables the back button's collider so the button cannot be pressed again while the scene
	/// changes.
	/// </summary>
	public void OnBackHome(){
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null);
		
		GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu,null);
		QuestSelectParam.select_param.bAnimation = false;
		TabType = 0;
		BackBtn.GetComponent<Collider>().enabled = false;
	}

	#endregion

	#region PRIVATE
	/// <summary>
	/// Shows or hides only the back button's sprite; its collider is left as it is.
	/// </summary>
	private void SetDisp(bool flag){
		BackBtn.enabled = flag;
	}
	#endregion


	#region PRIVATE
	/// <summary>
	/// 接続開始
	/// </summary>
	private void Connect(){
		StartCoroutine(Connection());
	}
	
	/// <summary>
	/// 接続コルーチン
	/// </summary>
	IEnumerator Connection(){
		state = MAIN_STATE.DISP;
		
		int Debug_ChapterNum = 1;
		int Debug_StageNum = 2;
		QuestSelectParam.bannerData = new QuestSelectParam.BannerData[Debug_ChapterNum*Debug_StageNum];
		
		for(int i=0;i<QuestSelectParam.bannerData.Length;i++){
			QuestSelectParam.bannerData[i] = new QuestSelectParam.BannerData();
		}
		QuestSelectParam.bannerData[0].nTypeID = 0;
		QuestSelectParam.bannerData[0].ChapterID = 1;
		QuestSelectParam.bannerData[0].StageID = 1;
		QuestSelectParam.bannerData[0].UseAP = 4;
		QuestSelectParam.bannerData[0].RemainingBoss = 10;
		QuestSelectParam.bannerData[0].BossMax = 10;
		QuestSelectParam.bannerData[0].progress = 0;
		QuestSelectParam.bannerData[0].StageBannerName = "テスト ユリスステージ";
		QuestSelectParam.bannerData[0].BannerName = "quest_banner";
		
		QuestSelectParam.bannerData[1].nTypeID = 0;
		QuestSelectParam.bannerData[1].ChapterID = 1;
		QuestSelectParam.bannerData[1].StageID = 2;
		QuestSelectParam.bannerData[1].UseAP = 3;
		QuestSelectParam.bannerData[1].RemainingBoss = 5;
		QuestSelectParam.bannerData[1].BossMax = 5;
		QuestSelectParam.bannerData[1].progress = 0;
		QuestSelectParam.bannerData[1].StageBannerName = "テスト 綺凜ステージ";
		QuestSelectParam.bannerData[1].BannerName = "quest_banner";
		
		yield return null;
	}


	/// <summary>
	/// Returns true when any banner entry's nTypeID equals the given tab index. An empty array
	/// gives false.
	/// </summary>
	private bool IsEvent(int event_type){
		for(int i=0;i<QuestSelectParam.bannerData.Length;i++){
			if(QuestSelectParam.bannerData[i].nTypeID == event_type){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Lays out the main banner with its collider and button disabled, then fills three labels: the
	/// chapter number with a chapter suffix, the stage banner name, and the stage number padded to
	/// two digits. So StageID 2 shows as 02 and StageID 12 as 12.
	/// </summary>
	private void SetBanner(){
		UISprite main_banner = (UISprite)banner_prefab.GetComponent<UISprite>();
		quest.SetCollider(main_banner, false);
		main_banner.depth = 5;
		main_banner.transform.localPosition = new Vector3(23,80);
		main_banner.transform.GetComponent<UISprite>().width = 800;
		main_banner.transform.GetComponent<UISprite>().height = 206;
		UILabel label = (UILabel)main_banner.transform.FindChild("Top_Left").GetComponent<UILabel>();
		label.text = new_data.ChapterID + "章";
		
		label = (UILabel)main_banner.transform.FindChild("Center_Center").GetComponent<UILabel>();
		label.text = new_data.StageBannerName;
		
		label=(UILabel)main_banner.transform.FindChild("Bottom_Right").GetComponent<UILabel>();
		if(new_data.StageID < 10){
			label.text = "ステージ　0" + new_data.StageID;
		}else{
			label.text = "ステージ　" + new_data.StageID;
		}
	}
	
	private void SetTab(){
		// A tab is shown only if some banner entry's nTypeID equals its index. With Connection's
		// data every entry is type 0, so only the main tab appears.
		bool[] tab_on = new bool[3];
		for(int i=0;i<tab_on.Length;i++){
			if(IsEvent(i)){
				tab_on[i] = true;
			}else{
				tab_on[i] = false;
			}
		}
		int nCount=0;
		for(int i=0;i<3;i++){
			if(tab_on[i] == false){
				continue;
			}
			tab_prefab_[i].SetActive(true);
				
			tab_prefab_[i].GetComponent<BoxCollider>().enabled = false;
			
			Vector3 pos = tab_prefab_[i].transform.localPosition;
			// Visible tabs stack downward 139 units apart in index order, skipping hidden ones:
			// the first sits at y = 139, the second at 0 and the third at -139.
			pos.y = 139-139*nCount;
			tab_prefab_[i].transform.localPosition = pos;
			
			// The selected tab uses tab_00 with a lowered label and no collider, so it cannot be
			// clicked again. The other tabs use tab_01 and stay clickable.
			if(TabType == i){
				tab_prefab_[i].GetComponent<UISprite>().spriteName = "tab_00";
				tab_prefab_[i].GetComponent<UIButton>().normalSprite = "tab_00";;
				((BoxCollider)tab_prefab_[i].GetComponent<BoxCollider>()).enabled = false;
				
				UILabel tab_name = tab_prefab_[i].transform.FindChild("TabLabel").gameObject.GetComponent<UILabel>();
				
				pos = tab_name.transform.localPosition;
				pos.y = -13.0f;
				tab_name.transform.localPosition = pos;
				
			}else{
				tab_prefab_[i].GetComponent<UISprite>().spriteName = "tab_01";
				tab_prefab_[i].GetComponent<UIButton>().normalSprite = "tab_01";;
				((BoxCollider)tab_prefab_[i].GetComponent<BoxCollider>()).enabled = true;
				
				UILabel tab_name = tab_prefab_[i].transform.FindChild("TabLabel").gameObject.GetComponent<UILabel>();
				
				pos = tab_name.transform.localPosition;
				pos.y = -4.0f;
				tab_name.transform.localPosition = pos;
			}

			// Handlers are added only while bAnimation is false, which is the first showing, so
			// rebuilds after the intro add none.
			if(QuestSelectParam.select_param.bAnimation == false){
				switch(i){
				case (int)TAB.TAB_MAIN:
					{
						EventDelegate ev = new EventDelegate(this,"OnMain");
						// parameters[0] is OnMain's UnityEngine.Object argument, and this
						// component is passed as its value.
						EventDelegate.Parameter arg = ev.parameters[0];
						arg.obj = this;
						tab_prefab_[i].GetComponent<UIButton>().onClick.Add(ev);
						break;
					}
				case (int)TAB.TAB_DAILY:
					{
						EventDelegate ev = new EventDelegate(this,"OnDaily");
						EventDelegate.Parameter arg = ev.parameters[0];
						arg.obj = this;
						tab_prefab_[i].GetComponent<UIButton>().onClick.Add(ev);
						break;
					}
				case (int)TAB.TAB_EVENT:
					{
						EventDelegate ev = new EventDelegate(this,"OnEvent");
						EventDelegate.Parameter arg = ev.parameters[0];
						arg.obj = this;
						tab_prefab_[i].GetComponent<UIButton>().onClick.Add(ev);
						break;
					}
				}
			}
			nCount++;
		}
	}
	
	/// <summary>
	/// Places both buttons below the banner with their colliders off until ANIMATION ends. Handlers
	/// are cleared before adding, so repeated SETTING passes keep exactly one each. Only the list
	/// button's handler gets an argument, because OnGotoQuest takes none.
	/// </summary>
	private void SetButton(){
		for(int i=0;i<(int)BUTTON.BUTTON_MAX;i++){
			UISprite button = (UISprite)button_prefab[i].GetComponent<UISprite>();
			button.depth = 4;
			quest.SetCollider(button, false);
			if(i == (int)BUTTON.BUTTON_LIST){
				EventDelegate ev = new EventDelegate(this,"OnQuestList");
				EventDelegate.Parameter arg = ev.parameters[0];
				arg.obj = this;
				button.GetComponent<UIButton>().onClick.Clear();
				button.GetComponent<UIButton>().onClick.Add(ev);
				button.name="SelectBtn";
				button.transform.localPosition = new Vector3(-272.0f,-256);
			}else if(i == (int)BUTTON.BUTTON_START){
				EventDelegate ev = new EventDelegate(this,"OnGotoQuest");
				button.name="StartBtn";
				button.transform.localPosition = new Vector3(300,-256.0f);
				button.GetComponent<UIButton>().onClick.Clear();
				button.GetComponent<UIButton>().onClick.Add(ev);
				if(new_data.BossMax == new_data.RemainingBoss
				   && new_data.progress == 0){
					button.spriteName = "quest_button_start";
				}
				else{
					button.spriteName = "quest_button_restart";
				}
			}
		}
	}

	private void GraphicsSet(UISprite sprite, UIAtlas _atlas, string sprite_name ){
		sprite.atlas = _atlas;
		sprite.spriteName = sprite_name;
	}
	#endregion
}
