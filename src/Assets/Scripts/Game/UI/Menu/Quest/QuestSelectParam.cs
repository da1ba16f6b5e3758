/*
 * Holds static state shared by the quest-select controllers. select_param tracks the screen, the
 * tab, the chosen chapter and whether the intro played, and bannerData holds the banner rows.
 * InitParam resets only the screen and tab, leaving the chapter, the flag and bannerData
 * unchanged.
 */
using UnityEngine;

public static class QuestSelectParam {
	public enum QUEST_TYPE {
		MAIN,
		DAILY,
		EVENT,
		MAX,
	};

	public enum STATE {
		MAIN_TOP,		//メインタブトップ
		DAILY_TOP,		//デイリータブトップ
		MAIN_LIST,		//メインタブの章リスト
		MAIN_STAGE_LIST,//メインタブのステージリスト
	};

	[System.Serializable]
	public class ParamData {
		public int 		state;						//現在の画面状態
		public int		DispState;					//画面のタブ状態
		public int		DispChapterStage;			//章ステージ状態
		public bool		bAnimation;					//アニメーションを行うフラグ
	};
	
	public static ParamData select_param = new ParamData();

	public class BannerData{
		public BannerData(){
		}
		public int		nTypeID;
		public int		ShopID;
		public string	EndTime;
		public int		ChapterID;
		public string	BannerName;	//バナー名
		public int		StageID;		//ステージ数
		public string	StageBannerName;//ステージバナー名
		public int		UseAP;
		public int		RemainingBoss;
		public int		BossMax;
		public int		progress;
	};
	public static BannerData[] bannerData;
	
	public static void InitParam(){
		select_param.state = (int)STATE.MAIN_TOP;
		select_param.DispState = (int)QUEST_TYPE.MAIN;
	}
}
