/*
 * Shows the chapter list once the shared state becomes MAIN_LIST. On the first frame it counts the
 * chapters in bannerData and creates one banner per chapter, then slides the title label in over
 * six frames and idles. Clicking a banner stores its chapter id in DispChapterStage and calls
 * OnStageList. OnBack and OnStageList destroy the banners, reset the animation, and hand the
 * shared state to MAIN_TOP or to MAIN_STAGE_LIST.
 */
using UnityEngine;

public class QuestSelectList : MonoBehaviour {
	private enum CHAPTER_STATE {
		START_WAIT,
		ANIMATION,
		DISP,
	};

	private QuestSelectCtrl quest;
	private CHAPTER_STATE state;
	
	private int nTimer;
	
	private GameObject[] banner_prefab;
	private GameObject[] banner_base_prefab;

	[SerializeField]
	private GameObject banner_;
	[SerializeField]
	private GameObject banner_base_;
	[SerializeField]
	private UIAtlas quest_select_atlas;
	[SerializeField]
	private GameObject chapter_list;
	[SerializeField]
	private GameObject scroll_view;

	[SerializeField]
	private UISprite BackButton;
	[SerializeField]
	private UISprite OldBackButton;
	[SerializeField]
	private UILabel ChapterSelectLabel;

	public UISprite BG_;						//背景イメージのサイズ変更用

	#region MonoBehaviour
	private void Awake(){
		ChapterSelectLabel.enabled = false;
	}
	
	void Start () {
		quest = new QuestSelectCtrl();
		BackButton.enabled = false;
		scroll_view.SetActive(false);
	}
	
	void Update () {
		//クエスト２以外ではreturn
		if(!quest.IsSelectState((int)QuestSelectParam.STATE.MAIN_LIST)){
			return;
		}
		
		switch(state){
		case CHAPTER_STATE.START_WAIT: //取得待ち
			//チャプター数を求める
			int nChapterNum = 1;
			for(int i=0;i<QuestSelectParam.bannerData.Length;i++){
				if(i+1 >= QuestSelectParam.bannerData.Length){
					break;
				}
				if(QuestSelectParam.bannerData[i].ChapterID != QuestSelectParam.bannerData[i+1].ChapterID){
					nChapterNum++;
				}
			}
			
			banner_prefab = new GameObject[nChapterNum];
			banner_base_prefab = new GameObject[nChapterNum];
			
			GameObject link=null;
			// With more than one chapter the banners go into the scroll view; a single chapter
			// goes into the fixed chapter_list.
			if(nChapterNum > 1){
				link = scroll_view;
				scroll_view.SetActive(true);
			}else{
				link = chapter_list;
			}
			for(int i=0;i<nChapterNum;i++){
				if(banner_prefab[i] == null){
					banner_prefab[i] = NGUITools.AddChild(link, banner_);
					banner_prefab[i].GetComponent<UISprite>().atlas = quest_select_atlas;
					// Each banner takes the sprite of its chapter's first entry.
					banner_prefab[i].GetComponent<UISprite>().spriteName = QuestSelectParam.bannerData[ChapterDataIndex(i)].BannerName;
					banner_base_prefab[i] = NGUITools.AddChild(banner_prefab[i], banner_base_);
				}
			}
			ChapterSelectLabel.enabled = true;
			ChapterSelectLabel.transform.localPosition = new Vector3(-824.88f,241.43f);
			SetBanner();
			BackButton.enabled = true;
			OldBackButton.enabled = false;
			BG_.height = 800;
			state = CHAPTER_STATE.ANIMATION;
			break;
		case CHAPTER_STATE.ANIMATION:
			// The label starts at x = -824.88 and moves 164.976 per frame, reaching 0 after 5
			// frames. The sixth frame clamps it to 27, and nTimer 6 ends the animation.
			Vector3 pos = ChapterSelectLabel.transform.localPosition;
			pos.x+=164.976f;
			if(pos.x > 27){
				pos.x = 27;
			}
			ChapterSelectLabel.transform.localPosition = pos;
			
			nTimer++;
			if(nTimer > 5){
				state = CHAPTER_STATE.DISP;
			}
			break;
		}
	}
	#endregion

	#region PRIVATE
	/// <summary>
	/// Returns the index of the first entry of the n-th chapter group, counted from 0, by walking
	/// the chapter boundaries. For ids 1,1,2,3, n = 1 gives 2 and n = 2 gives 3. An n larger than
	/// the number of groups returns the last boundary found.
	/// </summary>
	private int ChapterDataIndex(int n){
		int idx = 0;
		for(int i=1;i<QuestSelectParam.bannerData.Length && n>0;i++){
			if(QuestSelectParam.bannerData[i].ChapterID != QuestSelectParam.bannerData[i-1].ChapterID){
				idx = i;
				n--;
			}
		}
		return idx;
	}

	/// <summary>
	/// Banners are spaced 300 units apart downward from y = 80. chapter_ is declared inside the
	/// loop, so each click lambda keeps its own chapter id. Only the center label is used, showing
	/// the chapter number; the other two labels are emptied.
	/// </summary>
	private void SetBanner(){
		for(int i=0;i<banner_prefab.Length;i++){
			UISprite chapter_banner = (UISprite)banner_prefab[i].GetComponent<UISprite>();
			chapter_banner.depth = 5;
			chapter_banner.transform.localPosition = new Vector3(23,80-300*i);
			int chapter_ = QuestSelectParam.bannerData[ChapterDataIndex(i)].ChapterID;
			EventDelegate ev = new EventDelegate(()=>{
				QuestSelectParam.select_param.DispChapterStage = chapter_;
				OnStageList();
			} );
			chapter_banner.GetComponent<UIButton>().onClick.Add(ev);
			
			banner_base_prefab[i].GetComponent<UISprite>().transform.localPosition = new Vector3(4,-21);
			banner_base_prefab[i].GetComponent<UISprite>().depth = 4;
			
			UILabel label = (UILabel)chapter_banner.transform.FindChild("Top_Left").GetComponent<UILabel>();
			label.depth = 6;
			label.text = string.Empty;
			
			label = (UILabel)chapter_banner.transform.FindChild("Center_Center").GetComponent<UILabel>();
			label.depth = 6;
			label.text = "第"+chapter_ + "章";
			
			label=(UILabel)chapter_banner.transform.FindChild("Bottom_Right").GetComponent<UILabel>();
			label.depth = 6;
			label.text = string.Empty;
		}
	}

	/// <summary>
	/// Does nothing unless the list is active. It destroys the banners and resets the title label
	/// and timer so the next visit rebuilds and reanimates. It then sets MAIN_TOP, where
	/// QuestMainCtrl resumes from the state its list handler left.
	/// </summary>
	public void OnBack(){
		if(!quest.IsSelectState((int)QuestSelectParam.STATE.MAIN_LIST)){
			return;
		}
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null);
		for(int i=0;i<banner_prefab.Length;i++){
			Destroy(banner_prefab[i]);
			Destroy(banner_base_prefab[i]);
		}
		BackButton.enabled = false;
		scroll_view.SetActive(false);
		OldBackButton.enabled = true;
		ChapterSelectLabel.transform.localPosition = new Vector3(-824.88f,241.43f);
		nTimer = 0;
		state = CHAPTER_STATE.START_WAIT;
		quest.SetSelectState((int)QuestSelectParam.STATE.MAIN_TOP);
	}
	
	/// <summary>
	/// Performs the same teardown as OnBack, but also hides the old back button and moves the
	/// shared state on to MAIN_STAGE_LIST. The banner's click handler has already stored the chosen
	/// chapter in DispChapterStage.
	/// </summary>
	public void OnStageList(){
		GameSystem.instance.cri_manager.PlaySE("common_se", "next", null);
		for(int i=0;i<banner_prefab.Length;i++){
			Destroy(banner_prefab[i]);
			Destroy(banner_base_prefab[i]);
		}
		BackButton.enabled = false;
		scroll_view.SetActive(false);
		OldBackButton.enabled = false;
		state = CHAPTER_STATE.START_WAIT;
		ChapterSelectLabel.transform.localPosition = new Vector3(-824.88f,241.43f);
		nTimer = 0;
		quest.SetSelectState((int)QuestSelectParam.STATE.MAIN_STAGE_LIST );
	}
	#endregion
}
