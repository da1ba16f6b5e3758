/*
 * Keeps quest state in static fields that every script shares. QuestParam holds turn, AP,
 * experience, progress and flag values plus gauge and label references; the file also defines the
 * event type enum and the character object arrays. InitQuestParam picks a new event type and
 * resets only the turn counters, the event flag and the two boss adv flags. Level, AP, experience
 * and progress keep their values.
 */
using UnityEngine;

//********************************
//  クエストステートのデータ
//********************************
public static class QuestParamData
{
	public static int TimerCount = 180;

	/// <summary>
	/// Numbered from -1 to 10: NEXT is -1, NONE is 0, FRIEND through STAGE_BOSS run from 1 to 9,
	/// and MAX is 10.
	/// </summary>
	public enum eEventType
	{
		EVENT_TYPE_NEXT = -1 , 
		EVENT_TYPE_NONE = 0,			// 何もない
		EVENT_TYPE_FRIEND,				// 仲間集め
		EVENT_TYPE_SELECT,				// 会話・選択肢
		EVENT_TYPE_NADENADE,			// 触ってなでなで
		EVENT_TYPE_CHANCE,				// チャンスタイム
		EVENT_TYPE_FRIEND_DITAIL,		// 仲間クエストへ移動
		EVENT_TYPE_SMALLBOSS,			// 中ボス戦
		EVENT_TYPE_STAGE_BOSS_RESULT,	// 中ボス戦結果
		EVENT_TYPE_STAGE_BOSS,			// ボス戦
		EVENT_TYPE_MAX,					// 最大イベント数
	};

	/// <summary>
	/// A single static instance, so values written by one quest screen are seen by all others until
	/// changed.
	/// </summary>
	public static QuestParam param = new QuestParam();

	[System.Serializable]
	public class QuestParam
	{
		public  bool			beforeSetBossAdv		 = false;
		public  bool			afterSetBossAdv			 = false;
		public	int				Chapter_id				 = 1;
		public	int				Stage_id				 = 1;
		public	int				nLevel					 = 1;		// 現在の Lv
		public	int				nNowTurn_				 = 0;		// 現在のターン
		public	int				nTotalTurn				 = 0;		// 合計ターン
		public	int				nSetMaxTurn				 = 20;		// マップ移動できる回数
		public	int				nMaxTurn_				 = 3;		// 初期1区間へ進める回数
		public	int				nSmallBossTurn			 = 6;		// ボスフラグを立たせるターン数
		public  int				nMessageMinID_			 = 1;
		public  int				nMessageMaxID_			 = 3;
		public  eEventType		nEventType_				 = eEventType.EVENT_TYPE_FRIEND;
		public  bool			bEventFlag				 = false;
		public  int				nUseAp_					 = 5;		// 移動に使用するAP
		public  int				nNowAp_					 = 30;		// 現在のAP
		public  int				nMaxAp_					 = 30;		// AP最大
		public  int				nAddProgress_			 = 9;		// 到達率加算
		public  int				nAddExp_				 = 4;		// 経験値加算
		public  int				nNowProgress_			 = 0;		// 到達率計算
		public  int				nNowExp_				 = 0;		// 現在の経験値
		public  int				nNextExp_				 = 30;		// 次のレベルに必要な経験値
		public  int				nBgId_					 = 1;
		public  int				nBossBattleAp			 = 3;		// ボスバトルのAP消費量
		public  int				nCharaId_				 = 1;		// クエスト中に仲間になったキャラ
		public  bool			bChanceZoneFlag_		 = false;	// チャンスゾーンの判定
		public	int				nChanceZoneTimeM_		 = 0;		// チャンスゾーンの時間 - 分
		public	int				nChanceZoneTimeS_		 = 0;		// チャンスゾーンの時間 - 秒
		public  bool			bLevelUp_				 = false;	// レベルアップしたかチェック
		// 決闘時 勝敗判定
		public	bool			bBossResult				 = false;	// ボスバトルの勝敗
		// なでなでクエスト成功判定
		public	bool			bNadeNadeSuccess		 = false;	// なでなでクエストの成功判定
		public	bool			bApShortage				 = false;	// AP不足の判定

		// クエスト設定
        // APゲージ
        public  UISprite        ApGauge;                            // APゲージ
        public  int             ApGaugeMaxWidth;                    // APゲージ　を入れておく事によりサイズ変更可能に
        // 経験値ゲージ
        public  UISprite        ExpGauge;                           // 経験値ゲージ
        public  int             ExpGaugeMaxWidth;                   // 経験値ゲージ　を入れておく事によりサイズ変更可能に
        // 到達率ゲージ
        public  UISprite        ProgressGauge;                      // 到達率ゲージ
        public  int             ProgressGaugeMaxWidth;              // 到達率ゲージ　を入れておく事によりサイズ変更可能に

        public  UILabel         LevelLabel;                         // 主人公レベルを表示しているラベル (クエスト中右上)
        public  UILabel         LevelUpLabel;                       // レベルアップの文字列
	};

	//キャラクター
	public enum CharacterNumber
	{
		/// <summary>
		/// Counts up to Character_Max = 3, which sizes every CharaCtrl array.
		/// </summary>
		PARTNER = 0,
		OTHER_1 = (PARTNER + 1),
		OTHER_2 = (OTHER_1 + 1),
		Character_Max = (OTHER_2 + 1),
	};

	public class CharaCtrl
	{
	    /// <summary>
	    /// Each array has one slot per character, indexed by PARTNER, OTHER_1 and OTHER_2.
	    /// </summary>
	    public	GameObject[]		chara_			= new GameObject[(int)QuestParamData.CharacterNumber.Character_Max];
		public	CharaController[]	chara_contrller_= new CharaController[(int)QuestParamData.CharacterNumber.Character_Max];
		//キャラクター座標
		public	Transform[]			partner_		= new Transform[(int)QuestParamData.CharacterNumber.Character_Max];
		public	PatCharacter[]		partner_pat_	= new PatCharacter[(int)QuestParamData.CharacterNumber.Character_Max];
	};

	public static CharaCtrl chara_ctr = new CharaCtrl();

	//クエストパラメーターのイニシャル
	public static void InitQuestParam()
	{
		// Random.Range with int bounds excludes the upper bound, so the type is one of FRIEND,
		// SELECT, NADENADE or CHANCE.
		param.nEventType_	 = (eEventType)Random.Range(1,5);//1-4のイベントタイプ
		param.nTotalTurn	 = 0;
		param.nNowTurn_      = 0;
		param.bEventFlag     = false;
		param.beforeSetBossAdv = param.afterSetBossAdv = false;
	}
}
