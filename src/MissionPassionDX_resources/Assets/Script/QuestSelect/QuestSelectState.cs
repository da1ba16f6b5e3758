/*
 * Drives the quest select screen as a state machine whose nested states share this object's fields
 * through state_machine_. Start reads the scene parameter to pick a default tab, then enters
 * QuestSelectStateAPILoad. That state fetches the quest list, stores the current, in-progress and
 * user data, and preloads banner textures. QuestSelectStateInitialize then builds one tab per
 * quest type found in the in-progress list and enters that tab's chapter state. Chapter and list
 * states fill the shared window or item list and bind button handlers on enter, removing them on
 * exit. Starting a quest stores the stage's in-progress record in _QuestSaveDataObject, then
 * changes scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuestSelect
{
	/// <summary>
	/// クエスト選択ステート.
	/// </summary>
	public class QuestSelectState
		: StateMachineBase< QuestSelectState >
	{
		// 遷移インデックス.
		public enum QuestSelectTabIndex
		{
			/// <summary>
			/// These values double as quest type codes: states compare breakQuestData.type and
			/// CurrentTypeData.type against them (Chest 3, Raid 4, Tower 5), and TabSetting,
			/// InitializeOpenTab and SetTabActive use the same numbers as tab keys.
			/// </summary>
			Main  = 1, ///< メイン.
			Daily = 2, ///< デイリー.
			Chest = 3,  ///< 宝箱.
			Raid  = 4,  ///< レイド.
            Tower  = 5  ///< トワー.
		}
		
		#region SerializeField method.

		/// <summary>
		/// Shown while choosing quests. QuestSelectStateTreasureChestProd hides it and shows
		/// _TreasureChestProdRoot during the chest animation, then swaps them back when the popup's
		/// OK is pressed.
		/// </summary>
		[SerializeField]
		private GameObject _QuestSelectRoot = null;
		[SerializeField]
		private GameObject _TreasureChestProdRoot = null;

		[SerializeField]
		private GameObject _PlayerInfo = null;

		/// <summary>
		/// Tabs are keyed by the enum numbers. Initialize and QuestSelectStateChapter toggle key 2,
		/// the daily tab, through SetTabActive, based on the main quest's chance.play value.
		/// </summary>
		[SerializeField]
		private TabController _TabCtr = null;
		
		/// <summary>
		/// Each state assigns its own Home or Back handler on enter and sets it to null on exit, so
		/// the button acts for whichever state is current.
		/// </summary>
		[SerializeField]
		private QuestSelectUpRightButton _UpRightButton = null;

		/// <summary>
		/// Start makes this root transparent and scaled to 0.4. OpenObjectRoot tweens it to full
		/// alpha and full size the first time any chapter or list state is entered.
		/// </summary>
		[SerializeField]
		private UIWidget _ObjectRoot = null;

		[SerializeField]
		private QuestSelectLabel _SelectLabel = null;

		[SerializeField]
		private Quest.QuestUserInfo _UserInfo = null;

		[SerializeField]
		private UITexture   _BackGroundTexture = null;
		
		/// <summary>
		/// One window is reused by every chapter state. Each state calls SetBreakData on it, binds
		/// its buttons with EventDelegate.Set on enter and removes those delegates on exit, so the
		/// next state can rebind the same buttons.
		/// </summary>
		[SerializeField]
		private QuestSelectWindow _Window = null;

		/// <summary>
		/// Item container for the list states. Items come from CreateItemInstance, are added with
		/// AddItem and are cleared by RemoveAllItems when a list state exits, so each entry
		/// rebuilds the list from scratch.
		/// </summary>
		[SerializeField]
		private QuestSelectChapter _Chapter = null;

		/// <summary>
		/// Receives the in-progress record of the stage about to be played. SetQuestParameter fills
		/// it immediately before every scene change into a quest or adventure.
		/// </summary>
		[SerializeField]
		private QuestSaveDataObject _QuestSaveDataObject = null;

		/// <summary>
		/// Used by the QuestSelectStateList* states. Open takes the rows, the in-progress record
		/// for the type, and a callback given the chosen row, that record (or null) and which item
		/// button was pressed.
		/// </summary>
		[SerializeField]
		private QuestCommon.QuestList	_QuestList = null;


		/// <summary>
		/// Popup text shown when the player picks a stage while a different stage of the same type
		/// is still in progress. The inspector edits it as multi-line text.
		/// </summary>
		[TextArea, SerializeField]
		private string break_deleat_text_ = string.Empty;
		
		/// <summary>
		/// レイド助っ人依頼ボタン.
		/// 外部から有効/無効を行うので規約の命名規則にしない。
		/// </summary>
		[SerializeField]
		public UIButton _RaidHelpButton = null;


		#endregion // SerializeField method


		#region Private variable

		//! リアルタイムタイマー.
		private RealTimeTimer real_time_timer_ = null;

		//! 受け渡しデータ.
		private QuestJumpParam  quest_jump_param_ = null;
		
		//! テクスチャローダー.
		private QuestSelectTextureLoader texture_loader_ = new QuestSelectTextureLoader();
		
		// 現在のクエストデータ.
		private List< WebClient.API.questListRespons.CurrentTypeData > current_type_list_ = 
			new List< WebClient.API.questListRespons.CurrentTypeData >();
		// 途中のクエストデータ
		private List<WebClient.API.questListRespons.breakQuestData > break_quest_list_ =
			new List<WebClient.API.questListRespons.breakQuestData>();
		// ユーザーデータ.
		private WebClient.API.questListRespons.userData user_data_ = 
			new WebClient.API.questListRespons.userData();
		
		// 選択したChapter.
		private int chapter_id_ = 0;
		
		// パーティタイプ.
		private int party_type_ = 0;
		
		// デフォルトのタブのインデックス.
		private int default_tab_index_ = 0;
		
		// 現在のタブインデックス.
		private int current_tab_index_ = 0;
		
		// 最初の初期化をしたか.
		private bool is_initialize_ = false;
		
		#endregion // Private variable

		/// <summary>
		/// コンストラク.
		/// </summary>
		public QuestSelectState()
		{
		}


	// メソッド------------------------------------------->
	// <!-- method --> //
		/// <summary>
		/// ObjectRootを開く.
		/// </summary>
		public void OpenObjectRoot()
		{
			// The flag makes the reveal tween run only once. Every chapter and list state calls
			// this on enter, and later calls return without touching alpha or scale.
			if(!is_initialize_)
			{
				is_initialize_ = true;
				// Each frame LeanTween.value passes an alpha rising from 0 to 1 over 0.2 seconds
				// to AlphaValue. In parallel, the scale tween grows the root from the 0.4 set in
				// Start to full size.
				LeanTween.value(_ObjectRoot.gameObject, AlphaValue, 0f, 1f, 0.2f);
				LeanTween.scale(_ObjectRoot.gameObject, Vector3.one, 0.2f);
			}
		}
		
		/// <summary>
		/// アルファ値.
		/// </summary>
		/// <param name="val">Value.</param>
		private void AlphaValue( float val )
		{
			// Tween callback. NGUI widgets fade by alpha, so this value hides or shows the whole
			// root.
			_ObjectRoot.alpha = val;
		}
		
		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
		}
		
		/// <summary>
		/// 初回更新前.
		/// </summary>
		protected override void Start()
		{
			// Picks the default tab from the scene parameter, prepares the timer and enters the
			// API load state. The root is hidden here so that nothing is visible until data and
			// textures are ready.
			Debug.Log( "<color=red> ## QuestSelectState ## </color>" );
			
			// Rootを非表示する.
			_ObjectRoot.alpha = 0.0f;
			// Transparent and shrunken state that OpenObjectRoot later animates from.
			_ObjectRoot.transform.localScale = new Vector3( 0.4f, 0.4f, 1.0f );
			
			// The previous scene may pass nothing, an int or tab enum, or a QuestJumpParam. Any
			// other object falls back to the main tab.
			object param = GameSystem.instance.scene_manager.GetParameter< object >();
			if( param == null )
			{
				Debug.Log( "何も無いよ" );
				// No parameter opens the main tab, value 1.
				default_tab_index_ = 1;
			}
			else
			{
				Debug.Log( "何か入ってるよ" );

				//INTEGER.
				if( param is int ||
				    param is QuestSelectTabIndex )
				{
					// A boxed enum can be unboxed straight to its underlying int in C#, so both
					// shapes work here. For example, QuestSelectTabIndex.Raid yields 4.
					default_tab_index_ = (int)param;
				}
				//クエストジャンプ.
				else if( param is QuestJumpParam )
				{
					// The jump parameter's quest_type_ selects the tab, and the object is kept. A
					// non-null quest_jump_param_ later makes Initialize skip the fade and makes
					// the raid states start, or open the helper request, without waiting for
					// input.
					QuestJumpParam jump_param = param as QuestJumpParam;
					default_tab_index_ = jump_param.quest_type_;
					quest_jump_param_ = jump_param;
				}
				else
				{
					// Unrecognised parameter types open the main tab.
					default_tab_index_ = 1;
				}
			}

			// The timer stays disabled until the quest list succeeds. SuccessEvent then enables
			// and resets it, and the chapter states hand it to _Window.SetBreakData.
			this.real_time_timer_ = base.gameObject.AddComponent< RealTimeTimer >();
			this.real_time_timer_.enabled = false;

			// ステート遷移.
			SetState< QuestSelectStateAPILoad >();
			
			base.Start();
		}
		
		/// <summary>
		/// 破棄.
		/// </summary>
		protected override void OnDestroy()
		{
			// ACBファイルアンロード.
			GameSystem.instance.cri_manager.UnloadACB( "main_bgm" );
			
			// Releases the textures that the loader collected across all states. The main_bgm cue
			// sheet unloaded above pairs with the LoadACB in the initialize states.
			texture_loader_.Dispose();
			
			base.OnDestroy();
		}

		/// <summary>
		/// SEを再生.
		/// </summary>
		/// <param name="cue_name">効果音名.</param>
		public void PlayCommonSE( string cue_name )
		{
			// All button handlers in this screen pass "select", played from the "common_se" cue
			// sheet.
			GameSystem.instance.cri_manager.PlaySE( "common_se", cue_name );
		}
		
		/// <summary>
		/// ステージがクリアしたかを調べます.
		/// </summary>
		/// <returns><c>true</c>, if stage clear was checked, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		/// <param name="stage_id">Stage identifier.</param>
		private bool CheckStageClear( int type, int stage_id )
		{
			// Returns true when the type's current stage id differs from stage_id. For example, a
			// current main stage of 105 gives true for 103 and false for 105. An entry of that
			// type must exist in current_type_list_.
			return current_type_list_.Find( c => c.type == type ).stageId != stage_id;
		}
		
		/// <summary>
		/// メインクエストの開始処理をする.
		/// </summary>
		/// <param name="stage_id">Stage identifier.</param>
		private void MainQuestStartEvent( int stage_id )
		{
			// Chooses between starting the quest directly and playing an adventure script first.
			// The script is used only when an episode entry with status 1 exists for the stage.
			MasterEpisodeMainData adv_data = null;

			//! 途中のステージ
			WebClient.API.questListRespons.breakQuestData break_data = 
				break_quest_list_.Find( c => c.type == 1 );
			
			// 再プレイか、ステージがクリアしているかを調べる.
			// Break_dataも進行度確認している
			if( stage_id != break_data.stageId || ( break_data.chance.play == 0 && ! break_data.IsBreak() ) )
			{
				// This is reached when the chosen stage is not the in-progress main stage, or when
				// it is but chance.play is 0 and IsBreak() is false. An episode is then looked up
				// only if stage_id equals the current main stage. For example, with current stage
				// 105 and an unbroken record at 105, stage 105 gets its episode and stage 103 does
				// not. A type-1 in-progress record must exist.
				if( !CheckStageClear( 1, stage_id ) )
				{
					// Several episodes can share a stage. Find takes the first one with status 1,
					// and adv_data stays null when none qualifies.
					List< MasterEpisodeMainData > episode_list = 
						GameSystem.instance.master_data_service.masterEpisodeMains.FindEpsodeData( stage_id );
					
					// ステータスが有効なものを探す.
					adv_data = episode_list.Find( c => c.status == 1 );
				}
			}
			
			// 条件に合ったADVがある場合.
			if( adv_data != null )
			{
				Debug.Log( adv_data.title + " / " + adv_data.script );

				// ADV確認をしてから進む.
				QuestStartEvent( stage_id, adv_data.script );
			}
			else
			{
				// クエスト開始処理.
				QuestStartEvent( stage_id );
			}
		}
		
		/// <summary>
		/// クエスト開始処理.
		/// </summary>
		/// <param name="stage_id">Stage identifier.</param>
		private void QuestStartEvent( int stage_id )
		{
			// The save object must be filled before NextScene, because the quest scene reads the
			// record that this call stores.
			SetQuestParameter( stage_id );
			
			// クエストシーンへ遷移する.
			GameSystem.instance.scene_manager.NextScene( SceneName.Quest );
		}
		
		/// <summary>
		/// クエストのADVを確認する.
		/// </summary>
		/// <param name="stage_id">Stage identifier.</param>
		/// <param name="file_name">ADVファイル名.</param>
		private void QuestStartEvent( int stage_id, string file_name )
		{
			// Stores the quest record first, then sets the static adventure data so the adventure
			// scene plays file_name and moves on to the Quest scene afterwards.
			SetQuestParameter( stage_id );

			Adventure.AdventureData parameter = new Adventure.AdventureData();
			parameter.next_scene_name = SceneName.Quest;
			parameter.script_name     = file_name;
			Adventure.AdventureSystem.adventure_data = parameter;
			
			GameSystem.instance.scene_manager.NextScene( SceneName.Adventure );
		}
		
		/// <summary>
		/// クエストパラメーターの設定.
		/// </summary>
		/// <param name="stage_id">Stage identifier.</param>
		private void SetQuestParameter( int stage_id )
		{
			// Matches by stage id across all types, not by type, so a daily or event record is
			// found the same way as a main one.
			WebClient.API.questListRespons.breakQuestData break_data = 
				break_quest_list_.Find( c => c.stageId == stage_id );
			
			if( break_data == null )
			{
				// When the server has no record for the stage, a fresh one built from master data
				// is used, so the save object never receives null.
				break_data = CreateBreakData( stage_id );
			}
			
			_QuestSaveDataObject.break_data_ = break_data;
		}
		
		private WebClient.API.questListRespons.breakQuestData CreateBreakData( int stage_id )
		{
			// Builds a first-attempt record from the master stage: the type and stage id come from
			// master data, qstSet starts at 1, and every other counter and the event id are 0. The
			// master indexer must resolve stage_id.
			MasterQuestStageData stage_data = GameSystem.instance.master_data_service.masterQuestStages[ stage_id ];
			var break_data = new WebClient.API.questListRespons.breakQuestData();
			break_data.chance       = new WebClient.API.questListRespons.chanceData();
			break_data.eventData    = new WebClient.API.questListRespons.eventData();
			
			break_data.type     = stage_data.type;
			break_data.stageId  = stage_data.questStageId;
			break_data.qstSet   = 1;
			break_data.turn     = 0;
			break_data.chance.play     = 0;
			break_data.chance.turn     = 0;
			break_data.chance.stageId  = 0;
			break_data.chance.qstSet   = 0;
			break_data.eventData.eventId     = 0;
			
			return break_data;
		}
		
		/// <summary>
		/// 報酬とランキングイベント処理.
		/// </summary>
		/// <param name="event_type">Event type.</param>
		private void RewardAndRankEvent( int event_type )
		{
			// Opens the ranking and reward scene for an event type (tower, chest or raid).
			PlayCommonSE( "select" );
			
			// The type's current stage leads to its master stage, then to its quest set, whose
			// background is handed to the ranking screen.
			WebClient.API.questListRespons.CurrentTypeData stage_data = 
				current_type_list_.Find( c => c.type == event_type );
			
			MasterQuestStageData quest_stage = 
				GameSystem.instance.master_data_service.masterQuestStages.FindStage( stage_data.stageId );
			MasterQuestSetData quest_set = 
				GameSystem.instance.master_data_service.masterQuestSets.FindSetData( quest_stage.questSetId );
			// The event id comes from the in-progress record whose stage id matches the current
			// stage, so such a record must exist.
			int event_id = break_quest_list_.Find( c => c.stageId == stage_data.stageId ).eventData.eventId;
			
			Debug.Log( "-- Event ID : " + event_id + " --" );

			// ランキングパラメーター.
			RankingParam param = new RankingParam();
			param.bgName         = quest_set.background;
			param.eventId        = event_id;
			param.previousScene  = SceneName.QuestSelect;
			// Passes the event type as a plain int. If it is handed back on return, Start's int
			// branch opens this same tab.
			param.previousSceneParam = event_type;

			// ランキング報酬画面へ.
			GameSystem.instance.scene_manager.NextScene( SceneName.Ranking2, null, param );
		}
		
		/// <summary>
		/// チーム編集イベント.
		/// </summary>
		/// <param name="in_type">In type.</param>
		/// <param name="in_edit_type">In edit type.</param>
		private void TeamEditEvent( int in_type, int in_edit_type )
		{
			// Opens team editing. The TeamEditSetting names this scene and carries the quest type
			// as its parameter.
			PlayCommonSE( "select" );
			
			int edit_type = in_edit_type;
			
			// scene_name_ and parameter_ tell team editing which scene, and which int value, to
			// hand back.
			TeamEditSetting setting = new TeamEditSetting();
			setting.scene_name_ = SceneName.QuestSelect;
			setting.edit_type_  = edit_type;
			setting.parameter_  = in_type;

			// チーム編集画面へ.
			GameSystem.instance.scene_manager.NextScene( SceneName.TeamEdit, null, setting );
		}
		
		/// <summary>
		/// デイリーの難易度の色.
		/// </summary>
		/// <returns>The difficulty color.</returns>
		/// <param name="index">Index.</param>
		private Color DailyDiffColor( int index )
		{
			// Maps list positions 0, 1 and 2 to fixed colours. Any other index, including the -1
			// that FindIndex returns when nothing matches, gives new Color(), whose components are
			// all zero.
			Color diff_color = new Color();

			if( index == 0 )
			{
				diff_color = new Color( 54f / 255f, 185f / 255f, 246f / 255f );
			}
			else if( index == 1 )
			{
				diff_color = new Color( 246f / 255f, 162f / 255f, 54f / 255f );
			}
			else if( index == 2 )
			{
				diff_color = new Color( 246f / 255f, 54f / 255f, 54f / 255f );
			}
			
			return diff_color;
		}

		// APIロードステート.
		public class QuestSelectStateAPILoad : StateBase< QuestSelectState >
		{
			/// <summary>
			/// First state entered. It requests the quest list, stores the response in the shared
			/// fields and preloads textures before moving to initialisation.
			/// </summary>
			public QuestSelectStateAPILoad() {}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateAPILoad -- </color>" );
				// ローディング開始.
				GameSystem.instance.loading_indicator.SetActive( true );
				
				// APIリクエスト.
				WebClient.API.questListAPI req = 
					new WebClient.API.questListAPI();
				// Exactly one of these handlers is expected to run per request. Success continues
				// to texture loading, and failure sends the player to the home menu.
				req.success_handler = new WebClient.APIRequest< WebClient.API.questListRespons >.SuccessHandle( SuccessEvent );
				req.failure_handler = new WebClient.APIRequest< WebClient.API.questListRespons >.FailureHandle( ErrorEvent );
				req.Request();
				
				base.OnEnter();
			}

			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				// ローディング終了.
				GameSystem.instance.loading_indicator.SetActive( false );
				
				// The loading indicator started in OnEnter is hidden when this state exits after
				// texture loading finishes.
				base.OnExit();
			}
			
			/// <summary>
			/// Apiの成功時の処理.
			/// </summary>
			/// <param name="res">Res.</param>
			private void SuccessEvent( WebClient.API.questListRespons res )
			{
				// ユーザーパラメータ.
				var user_param = GameSystem.instance.user_parameter_;
				// Only current AP and the recovery time come from the server. The maximum AP
				// already held in user_parameter_ is kept.
				user_param.setAP( res.user.ap, user_param.max_ap );
				user_param.setApRecoverTime( res.user.repairTime );
				
				// 現在のクエストデータ.
				state_machine_.current_type_list_ = res.currentTypeList;
				// These three assignments replace the shared lists that every later state reads.
				// Their contents stay fixed for the rest of the scene's life.
				state_machine_.break_quest_list_ = res.breakQuest;
				state_machine_.user_data_         = res.user;
				
				//! Timer有効化.
				state_machine_.real_time_timer_.enabled = true;
				//! Timerリセット.
				state_machine_.real_time_timer_.ResetTimer();

				// States are not MonoBehaviours, so the coroutine runs on the state machine's
				// component.
				state_machine_.StartCoroutine( LoadCoroutine() );
			}
			
			/// <summary>
			/// Apiのエラー時の処理.
			/// </summary>
			/// <param name="error">Error.</param>
			private void ErrorEvent( WebClient.API.ErrorClass error )
			{
				// ErrorEvent causes no state change, so OnExit never runs and the indicator has to
				// be hidden here. Closing the error window always leads to the home menu.
				GameSystem.instance.loading_indicator.SetActive( false );

				GameSystem.instance.error_window.Open( error, false, true,
				                                      (bool result) =>
				                                      {
					// ホーム画面へ移動する.
					GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
				} );
				
			}
			
			/// <summary>
			/// Queues every texture the screens may show, waits until the loader reports it is no
			/// longer loading, then switches to QuestSelectStateInitialize.
			/// </summary>
			private IEnumerator LoadCoroutine()
			{
				// メインのチャプター.
				state_machine_.texture_loader_.LoadTexture( "banner_quest_main_chapterall" );
				
				MasterDataService master_data_service = GameSystem.instance.master_data_service;
				// Requires a type-1 entry in the current list. Its stage id caps which open main
				// stages have their set banners loaded.
				int current_stage_id = state_machine_.current_type_list_.Find( d => d.type == 1 ).stageId;
				// Loads one banner per open main stage up to the current stage. Stages whose quest
				// set is missing are skipped.
				List< MasterQuestStageData > stage_data_list = master_data_service.masterQuestStages.FindOpenStages( 1, current_stage_id );
				foreach( var stage_data in stage_data_list )
				{
					MasterQuestSetData set_data = master_data_service.masterQuestSets[ stage_data.questSetId ];
					if( set_data != null )
					{
						state_machine_.texture_loader_.LoadTexture( set_data.banner );
					}
				}

				// メインのチャプター以外.
				foreach( var current_type_data in state_machine_.current_type_list_ )
				{
					// For every non-main type, the banner of the current stage's quest set is
					// loaded. A missing stage or set is skipped instead of failing.
					if( current_type_data.type != 1 )
					{
						MasterQuestStageData stage_data = master_data_service.masterQuestStages.FindStage( current_type_data.stageId );
						if( stage_data != null )
						{
							MasterQuestSetData set_data = master_data_service.masterQuestSets.FindSetData( stage_data.questSetId );
							if( set_data != null )
							{
								state_machine_.texture_loader_.LoadTexture( set_data.banner );
							}
						}
					}
				}

				// バナー.
				state_machine_.texture_loader_.LoadTexture( "banner_quest_overdrivearea" );
				// Both area banners are loaded whether or not those quests exist.
				state_machine_.texture_loader_.LoadTexture( "banner_quest_hyperoverdrivearea" );

				// 宝箱クエストの場合はBoxの画像を読む.
				WebClient.API.questListRespons.breakQuestData break_data = 
					state_machine_.break_quest_list_.Find( c => c.type == 3 );
				// For a chest quest, the chest image follows afterUpgrade. If that reward entry is
				// missing, entry 1 is used, and an empty image name falls back to
				// "treasurebox_01".
				if( break_data != null )
				{
					MasterEventUpRewardData master_event_up_reward_data = 
						GameSystem.instance.master_data_service.masterEventUpRewards[ break_data.eventData.afterUpgrade ];
					if( master_event_up_reward_data == null )
						master_event_up_reward_data = master_data_service.masterEventUpRewards[1];
					if( master_event_up_reward_data != null )
					{
						string image_name = master_event_up_reward_data.image;
						if( string.IsNullOrEmpty( image_name ) )
						{
							image_name = "treasurebox_01";
						}

						state_machine_.texture_loader_.LoadTexture( image_name );
					}
				}
				
				// コートヤード背景.
				state_machine_.texture_loader_.LoadTexture( "bg_courtyard" , 
				                                           (Texture texture)=>{ state_machine_._BackGroundTexture.mainTexture = texture; } );
				
				// 読み込み待ち.
				yield return new WaitWhile( () => { return state_machine_.texture_loader_.loading; } );
				
				// ステート遷移.
				state_machine_.SetState< QuestSelectStateInitialize >();
			}
		}

		#region チャプター選択画面.

		/// <summary>
		/// チャプター選択画面の基底
		/// </summary>
		public class QuestSelectStateChapterBase
			: StateBase< QuestSelectState >
		{
			/// <summary>
			/// Shared behaviour for the window-based chapter states: Home button wiring, the
			/// Android back key, the first reveal of the root and hiding the window on exit.
			/// </summary>
			public QuestSelectStateChapterBase() {}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				//--ボタンをHomeに変更.
				state_machine_._UpRightButton.HomeButtonEventHandller = OnHomeButton;
				// The Android back key is reset and bound to the same handler, so hardware back
				// also returns to the home menu.
				state_machine_._UpRightButton.ChengeButton( QuestSelectUpRightButton.ButtonType.HomeButton );
				GameSystem.instance.android_backkey.Reset();
				GameSystem.instance.android_backkey.SetEvent( OnHomeButton );
				// The first chapter state entered after loading triggers the one-time reveal.
				state_machine_.OpenObjectRoot();
				
				base.OnEnter();
			}

			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				// Hides the shared window and detaches the Home handler and back key, so the next
				// state starts with clean bindings.
				state_machine_._Window.gameObject.SetActive( false );
				state_machine_._UpRightButton.HomeButtonEventHandller = null;
				GameSystem.instance.android_backkey.Reset();
				base.OnExit();
			}

			/// <summary>
			/// Home.
			/// </summary>
			protected virtual void OnHomeButton()
			{
				// Leaves the quest screen for the home menu.
				state_machine_.PlayCommonSE( "select" );
				Debug.Log( "<color=blue> Homeボタンへ戻る </color>" );
				GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
			}
		}

		/// <summary>
		/// ステートメインのチャプター選択画面.
		/// </summary>
		public class QuestSelectStateChapter
			: QuestSelectStateChapterBase
		{
			/// <summary>
			/// Stage chosen when the state is entered. OnStartButton uses it later.
			/// </summary>
			int stage_id_ = 0;
			
			public QuestSelectStateChapter() {}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateMainChapter -- </color>" );
				
				//クエストウィンドウセッティング開始.
				WebClient.API.questListRespons.breakQuestData break_data = 
					state_machine_.break_quest_list_.Find( c => c.type == 1);
				
				// 途中でなければ現在のステージを使う.
				if( ! break_data.IsBreak() )
				{
					// When the main record is not IsBreak(), the current main stage is shown
					// instead. If the record names another stage, a fresh record is built; for
					// example, record 103 with current 105 shows 105. Type-1 entries must exist in
					// both lists.
					var current = state_machine_.current_type_list_.Find( c => c.type == 1 );
					if( break_data.stageId != current.stageId )
					{
						break_data = state_machine_.CreateBreakData( current.stageId );
					}
				}
				
				// The Start button later launches this stage id.
				stage_id_ = break_data.stageId;

				// Fills the shared window from the chosen record. After the button bindings below,
				// daily tab 2 is enabled only while that record's chance.play is 0.
				state_machine_._Window.SetBreakData( break_data, state_machine_.texture_loader_, state_machine_.real_time_timer_ );

				// EventDelegate.Set replaces any delegates already on the button, so handlers left
				// by another state do not fire.
				EventDelegate.Set( state_machine_._Window._SelectButton.onClick, OnSelectButton );
				EventDelegate.Set( state_machine_._Window._StartButton.onClick , OnStartButton  );
				
				// デイリーを表示する.
				state_machine_._TabCtr.SetTabActive( 2, break_data.chance.play == 0 );
				
				base.OnEnter();
			}
			
			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				state_machine_._Window.gameObject.SetActive( false );

				// Removes the same delegates bound in OnEnter, so a later state's buttons do not
				// call into this one.
				EventDelegate.Remove( state_machine_._Window._SelectButton.onClick, OnSelectButton );
				EventDelegate.Remove( state_machine_._Window._StartButton.onClick , OnStartButton  );
				
				base.OnExit();
			}
			
			/// <summary>
			/// 選択ボタン.
			/// </summary>
			private void OnSelectButton()
			{
				state_machine_.PlayCommonSE( "select" );
				
				// Opens the chapter list for main quests.
				state_machine_.SetState< QuestSelectStateChapterList >();
			}
			
			/// <summary>
			/// 開始ボタン.
			/// </summary>
			private void OnStartButton()
			{
				state_machine_.PlayCommonSE( "select" );
				
				// Goes through the adventure check, so a qualifying episode plays before the
				// quest.
				state_machine_.MainQuestStartEvent( stage_id_ );
			}
		}

		/// <summary>
		/// メインクエストのチャプターリスト.
		/// </summary>
		public class QuestSelectStateChapterList
			: QuestSelectStateListBase
		{
			/// <summary>
			/// Lists main chapters 1 up to the current stage's section. Picking one stores it in
			/// chapter_id_ and opens the stage list.
			/// </summary>
			public QuestSelectStateChapterList() {}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateChapterList -- </color>" );

				// ラベルON.
				state_machine_._SelectLabel.gameObject.SetActive( true );
				// ラベルセット.
				state_machine_._SelectLabel.SettingLabel( QuestSelectLabel.QuestSelectType.Chapter );

				// 現在のメインクエストのステージ.
				WebClient.API.questListRespons.CurrentTypeData current_data =
					state_machine_.current_type_list_.Find( c => c.type == 1 );

				// Without a current main entry, or when its master stage is missing, no items are
				// made and only the shared list setup runs.
				if( current_data != null )
				{
					MasterQuestStageData current_stage =
						GameSystem.instance.master_data_service.masterQuestStages.FindStage( current_data.stageId );

					if( current_stage != null )
					{
						//! 途中のステージ.
						WebClient.API.questListRespons.breakQuestData break_data =
							state_machine_.break_quest_list_.Find( c => c.type == 1 );

						// The in-progress record is optional here. The null checks keep the loop
						// working when there is no main record.
						MasterQuestStageData break_stage = null;
						if( break_data != null )
						{
							break_stage = GameSystem.instance.master_data_service.masterQuestStages.FindStage( break_data.stageId );
						}

						// For example, a current section of 3 and a broken record in section 2
						// give chapters 1, 2 and 3. Chapter 3 shows the new icon and chapter 2
						// shows the search icon.
						for( int chapter = 1; chapter <= current_stage.questSectionId; ++chapter )
						{
							bool in_progress = break_stage != null && chapter == break_stage.questSectionId && break_data != null && break_data.IsBreak();
							CreateChapterItem( chapter, chapter == current_stage.questSectionId, in_progress );
						}
					}
				}

				base.OnEnter();
			}

			/// <summary>
			/// チャプターのアイテム生成.
			/// </summary>
			/// <param name="chapter">Chapter.</param>
			/// <param name="is_new">If set to <c>true</c> is new.</param>
			/// <param name="is_break">If set to <c>true</c> is break.</param>
			private void CreateChapterItem( int chapter, bool is_new, bool is_break )
			{
				// Every chapter item uses the same all-chapters banner, sized 800 by 206, and
				// differs only in its label and icons.
				Transform item = state_machine_._Chapter.CreateItemInstance();
				QuestSelectStageItem select_item = item.GetComponent< QuestSelectStageItem >();
				select_item.SelectItem( QuestSelectStageItem.ItemType.Chapter );
				select_item.GetChapterItem.SetChapter( string.Format( "{0}章", chapter ) );
				select_item.SetBanner( state_machine_.texture_loader_.GetTexture( "banner_quest_main_chapterall" ), new Vector2( 800f, 206f ) );
				select_item.EnableNewIcon( is_new );
				select_item.GetChapterItem.EnableSerchIcon( is_break );

				// 選択イベント.
				EventDelegate.Set( select_item.GetComponent<UIButton>().onClick, () =>
				                  {
					// The lambda captures this call's chapter parameter, so each item reports its
					// own number.
					OnItemButton( chapter );
				} );

				state_machine_._Chapter.AddItem( item );
			}

			/// <summary>
			/// アイテムボタンイベント.
			/// </summary>
			/// <param name="chapter">Chapter.</param>
			private void OnItemButton( int chapter )
			{
				state_machine_.PlayCommonSE( "select" );
				// chapter_id_ must be set before the state change, because
				// QuestSelectStateStageList reads it in OnEnter.
				state_machine_.chapter_id_ = chapter;
				state_machine_.SetState< QuestSelectStateStageList >();
			}

			/// <summary>
			/// バックボタン.
			/// </summary>
			protected override void OnBackButton()
			{
				state_machine_.PlayCommonSE( "select" );
				// Back returns to the window state for the main quest.
				state_machine_.SetState< QuestSelectStateChapter >();
			}
		}

		/// <summary>
		/// メインクエストのステージリスト.
		/// </summary>
		public class QuestSelectStateStageList
			: QuestSelectStateListBase
		{
			public QuestSelectStateStageList() {}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateStageList -- </color>" );

				// ラベルON.
				state_machine_._SelectLabel.gameObject.SetActive( true );
				// ラベルセット.
				state_machine_._SelectLabel.SettingLabel( QuestSelectLabel.QuestSelectType.Stage );

				// 現在のメインクエストのデータ.
				WebClient.API.questListRespons.CurrentTypeData current_data =
					state_machine_.current_type_list_.Find( c => c.type == 1 );

				if( current_data != null )
				{
					// Stages shown are open main stages in the chosen chapter whose id is at most
					// the current stage id, excluding stage ids 999001 and 999002. Their order is
					// the order FindOpenStages returns.
					int current_stage_id = current_data.stageId;

					// 選択中のチャプターで開放済みのステージ.
					var stages = GameSystem.instance.master_data_service.
						masterQuestStages.FindOpenStages( 1 ).
							Where( c => c.questSectionId == state_machine_.chapter_id_ &&
							       c.questStageId <= current_stage_id &&
							       c.questStageId != 999001 &&
							       c.questStageId != 999002 ).ToList();

					//! 途中のステージ.
					WebClient.API.questListRespons.breakQuestData break_data =
						state_machine_.break_quest_list_.Find( c => c.type == 1 );

					// stage_num counts from 1 within the chapter, so numbering restarts for each
					// chapter whatever the stage ids are.
					for( int index = 0; index < stages.Count; ++index )
					{
						MasterQuestStageData stage = stages[ index ];
						CreateStageItem( stage, index + 1, stage.questStageId == current_stage_id, break_data );
					}
				}

				base.OnEnter();
			}

			/// <summary>
			/// ステージのアイテム生成.
			/// </summary>
			/// <param name="stage_data">Stage data.</param>
			/// <param name="stage_num">Stage number.</param>
			/// <param name="is_new">If set to <c>true</c> is new.</param>
			/// <param name="break_data">Break data.</param>
			private void CreateStageItem(
				MasterQuestStageData stage_data,
				int stage_num,
				bool is_new,
				WebClient.API.questListRespons.breakQuestData break_data )
			{
				// Fills one stage row from its master stage and quest set: chapter, subtitle,
				// number, AP cost, boss count and banner. The quest set must exist, since its
				// apCost and banner are read directly.
				MasterQuestSetData set_data = GameSystem.instance.master_data_service.masterQuestSets.FindSetData( stage_data.questSetId );

				Transform item = state_machine_._Chapter.CreateItemInstance();
				QuestSelectStageItem select_item = item.GetComponent< QuestSelectStageItem >();
				select_item.SelectItem( QuestSelectStageItem.ItemType.Stage );
				select_item.GetStageItem.SetChapter( string.Format( "{0}章", stage_data.questSectionId ) );
				select_item.GetStageItem.SetStageName( string.Format( "{0}", stage_data.subtitle ) );
				select_item.GetStageItem.SetStageNum( stage_num );
				select_item.GetStageItem.SetNeedAP( set_data.apCost );
				select_item.GetStageItem.BossCount.Set( stage_data.setCnt );
				select_item.SetBanner( state_machine_.texture_loader_.GetTexture( set_data.banner ), new Vector2( 800f, 206f ) );
				select_item.EnableNewIcon( is_new );

				// このステージが進行中か.
				bool in_progress = break_data != null && break_data.stageId == stage_data.questStageId && break_data.IsBreak();
				// A broken record for this exact stage marks the row in progress and crushes
				// qstSet - 1 boss icons. For example, qstSet 3 gives Crush(2).
				if( in_progress )
				{
					select_item.GetStageItem.SetSerchLabel( "進行中" );
					select_item.GetStageItem.EnableSerchIcon( true );
					select_item.GetStageItem.BossCount.Crush( break_data.qstSet - 1 );
				}
				else
				{
					select_item.GetStageItem.EnableSerchIcon( false );
				}

				// A local copy is captured so each row's lambda keeps its own stage id.
				int stage_id = stage_data.questStageId;

				// 他のクエストが進行中でないかを調べる.
				bool is_other_break = break_data != null && break_data.stageId != stage_data.questStageId && break_data.IsBreak();

				// 選択イベント.
				EventDelegate.Set( select_item.GetComponent<UIButton>().onClick, () =>
				                  {
					// is_other_break is true when a different main stage is still broken. Choosing
					// this row then asks for confirmation first.
					OnItemButton( stage_id, is_other_break );
				} );

				state_machine_._Chapter.AddItem( item );
			}

			/// <summary>
			/// アイテムボタンイベント.
			/// </summary>
			/// <param name="stage_id">Stage identifier.</param>
			/// <param name="is_other_break">If set to <c>true</c> is other break.</param>
			private void OnItemButton( int stage_id, bool is_other_break )
			{
				state_machine_.PlayCommonSE( "select" );
				Debug.Log( "<color=red> Stage ID : " + stage_id + " </color>" );
				// Rows are disabled while the choice is handled. Only the popup's Cancel
				// re-enables them, because OK leaves the scene.
				state_machine_._Chapter.SetEnableItems( false );

				// 途中のステージがある.
				if( is_other_break )
				{
					// ポップアップのボタン.
					var buttons = new List< KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback > >();
					// OK starts the chosen stage through the adventure check, even though another
					// stage is in progress.
					buttons.Add( new KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >(
						CommonPopUpWindow.ButtonType.OK, () => {
						// クエスト開始処理.
						state_machine_.MainQuestStartEvent( stage_id );
					} ) );

					// Cancel restores the rows, the up-right button and the back key, which were
					// all turned off before the popup opened.
					buttons.Add( new KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >(
						CommonPopUpWindow.ButtonType.Cancel, () => {
						state_machine_._Chapter.SetEnableItems( true );
						state_machine_._UpRightButton.EnableButton( true );
						GameSystem.instance.android_backkey.SetEvent( OnBackButton );
					} ) );

					// Input behind the popup is blocked: the up-right button is disabled and the
					// back key is cleared until Cancel rebinds it.
					state_machine_._UpRightButton.EnableButton( false );
					GameSystem.instance.android_backkey.Reset();
					// break_deleat_text_ is the message that warns about the stage already in
					// progress.
					GameSystem.instance.common_popup_window.Open( state_machine_.break_deleat_text_, buttons, true );
				}
				else
				{
					// クエスト開始処理.
					state_machine_.MainQuestStartEvent( stage_id );
				}
			}

			/// <summary>
			/// バックボタン.
			/// </summary>
			protected override void OnBackButton()
			{
				state_machine_.PlayCommonSE( "select" );
				// Back returns to the chapter list. chapter_id_ keeps its last value.
				state_machine_.SetState< QuestSelectStateChapterList >();
			}
		}

		/// <summary>
		/// ステートデイリーチャプター.
		/// </summary>
		public class QuestSelectStateDailyChapter
			: QuestSelectStateChapterBase
		{
			/// <summary>
			/// Daily stage stored at enter for the Start button. It always comes from the type-2
			/// record's stageId.
			/// </summary>
			int stage_id_ = 0;
			
			public QuestSelectStateDailyChapter() {}
			
			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateDailyChapter -- </color>" );
				
				WebClient.API.questListRespons.breakQuestData break_data = 
					state_machine_.break_quest_list_.Find( c => c.type == 2 );
				
				// Requires a type-2 in-progress record. The Start button launches its stageId in
				// both branches below.
				stage_id_ = break_data.stageId;
				
				// With chance.play at 0 the window shows the record's own stage. Otherwise it
				// shows chance.stageId with the overdrive label and colour index 0.
				bool is_daily = ( break_data.chance.play == 0 );
				MasterQuestStageData stage_data = GameSystem.instance.master_data_service.masterQuestStages.FindStage( is_daily ? break_data.stageId : break_data.chance.stageId );
				
				if( is_daily )
				{
					//現在のデイリーを取得.
					List< WebClient.API.questListRespons.CurrentTypeData > daliy_current = 
						state_machine_.current_type_list_.Where( c => c.type == 2 ).ToList();
					
					// The colour index is the stage's position among type-2 current entries in
					// list order. A stage not in that list gives -1 and therefore the zeroed
					// default colour.
					int index = daliy_current.FindIndex( c => c.stageId == stage_data.questStageId );
					
					//ウィンドウの文字をセット.
					state_machine_._Window._StageChapter.SettingChapterInDaily( stage_data.subtitle, 
					                                                           state_machine_.DailyDiffColor( index ) );
				}
				else
				{
					//ウィンドウの文字をセット.
					state_machine_._Window._StageChapter.SettingChapterInDailyOverDrive( stage_data.subtitle, 
					                                                                    state_machine_.DailyDiffColor( 0 ) );
				}
				
				//クエストウィンドウセッティング開始.
				state_machine_._Window.SetBreakData( break_data, state_machine_.texture_loader_, state_machine_.real_time_timer_ );
				
				EventDelegate.Set( state_machine_._Window._SelectButton.onClick, OnSelectButton );
				EventDelegate.Set( state_machine_._Window._StartButton.onClick , OnStartButton  );
				
				base.OnEnter();
			}
			
			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				state_machine_._Window.gameObject.SetActive( false );
				
				EventDelegate.Remove( state_machine_._Window._SelectButton.onClick, OnSelectButton );
				EventDelegate.Remove( state_machine_._Window._StartButton.onClick , OnStartButton  );
				
				base.OnExit();
			}
			
			/// <summary>
			/// 選択ボタン.
			/// </summary>
			private void OnSelectButton()
			{
				state_machine_.PlayCommonSE( "select" );
				
				// Opens the list of all current daily stages.
				state_machine_.SetState< QuestSelectStateDaliyStageList >();
			}
			
			/// <summary>
			/// 開始ボタン.
			/// </summary>
			private void OnStartButton()
			{
				state_machine_.PlayCommonSE( "select" );
				Debug.Log( "デイリークエストへ移動" );
				
				// Daily quests start without the adventure check that main quests use.
				state_machine_.QuestStartEvent( stage_id_ );
			}
		}

		/// <summary>
		/// デイリーステージリスト.
		/// </summary>
		public class QuestSelectStateDaliyStageList
			: QuestSelectStateListBase
		{
			public QuestSelectStateDaliyStageList() {}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				// Lists the current daily stages sorted by stage id, with a colour by position.
				// Choosing one may first confirm that another daily is still in progress.
				Debug.Log( "<color=blue> -- QuestSelectStateDailyStageList -- </color>" );

				// ラベルON.
				state_machine_._SelectLabel.gameObject.SetActive( true );
				// ラベルセット.
				state_machine_._SelectLabel.SettingLabel( QuestSelectLabel.QuestSelectType.Daily );
				
				// デイリーの生成.
				var current_list = ( from player in state_machine_.current_type_list_
				                         where player.type == 2
				                         orderby player.stageId ascending
				                         select player ).ToList();
				
				
				WebClient.API.questListRespons.breakQuestData break_data = 
					state_machine_.break_quest_list_.Find( c => c.type == 2 );
				
				// Positions 0 to 2 get the three fixed colours. A fourth or later daily row gets
				// the zeroed default colour.
				for( int i = 0; i < current_list.Count; ++i )
				{
					CreateDaityItem( current_list[ i ].stageId, state_machine_.DailyDiffColor( i ), break_data );
				}
				
				base.OnEnter();
			}

			/// <summary>
			/// デイリーのアイテムを生成.
			/// </summary>
			/// <param name="stage_id">Stage identifier.</param>
			/// <param name="color">Color.</param>
			/// <param name="break_data">Break data.</param>
			private void CreateDaityItem(
				int stage_id, 
				Color color, 
				WebClient.API.questListRespons.breakQuestData break_data )
			{
				// Daily rows reuse the stage row layout with the chapter and stage number hidden.
				Transform item = state_machine_._Chapter.CreateItemInstance();
				QuestSelectStageItem select_item = item.GetComponent< QuestSelectStageItem >();
				select_item.SelectItem( QuestSelectStageItem.ItemType.Stage );
				select_item.GetStageItem.EnableChapter( false );
				select_item.GetStageItem.EnableStageNum( false );
				
				// These master indexers must resolve the stage and its quest set, since their
				// fields are read without null checks.
				MasterQuestStageData stage_data = GameSystem.instance.master_data_service.masterQuestStages[ stage_id ];
				MasterQuestSetData set_data     = GameSystem.instance.master_data_service.masterQuestSets[ stage_data.questSetId ];

				select_item.GetStageItem.SetDeilyText( stage_data.subtitle, color );
				select_item.GetStageItem.SetNeedAP( set_data.apCost );
				select_item.GetStageItem.BossCount.Set( stage_data.setCnt );
				select_item.SetBanner( state_machine_.texture_loader_.GetTexture( set_data.banner ), new Vector2( 800f, 206f ) );
				
				// 他のクエストが進行中でないかを調べる.
				bool is_other_break = break_data != null && break_data.stageId != stage_data.questStageId && break_data.IsBreak();
				
				// 選択イベント.
				EventDelegate.Set( select_item.GetComponent<UIButton>().onClick, () => 
				                  {
					// Each row captures its own stage id and whether a different daily record is
					// broken.
					OnItemButton( stage_id, is_other_break );
				} );
				
				state_machine_._Chapter.AddItem( item );
			}
			
			/// <summary>
			/// アイテムボタンイベント.
			/// </summary>
			/// <param name="stage_id">Stage identifier.</param>
			/// <param name="is_other_break">If set to <c>true</c> is other break.</param>
			private void OnItemButton( int stage_id, bool is_other_break )
			{
				state_machine_.PlayCommonSE( "select" );
				// Same confirmation flow as the main stage list, except OK starts the quest
				// directly without the adventure check.
				state_machine_._Chapter.SetEnableItems( false );
				
				// 途中のステージがある.
				if( is_other_break )
				{
					// ポップアップのボタン.
					List< KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback > > button_list = 
						new List< KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback > >();
					button_list.Add( new KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >(
						CommonPopUpWindow.ButtonType.OK, () => {
						// クエスト開始処理.
						state_machine_.QuestStartEvent( stage_id );
					} ) );
					
					button_list.Add( new KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >(
						CommonPopUpWindow.ButtonType.Cancel, () => {
						state_machine_._Chapter.SetEnableItems( true );
						state_machine_._UpRightButton.EnableButton( true );
						GameSystem.instance.android_backkey.SetEvent( OnBackButton );
					} ) );
					
					state_machine_._UpRightButton.EnableButton( false );
					GameSystem.instance.android_backkey.Reset();
					// The warning popup is shown. OK starts the chosen daily, and Cancel restores
					// input.
					GameSystem.instance.common_popup_window.Open( state_machine_.break_deleat_text_, button_list, true );
				}
				else
				{
					// クエスト開始処理.
					state_machine_.QuestStartEvent( stage_id );
				}
			}
			
			/// <summary>
			/// バックボタン.
			/// </summary>
			protected override void OnBackButton()
			{
				state_machine_.PlayCommonSE( "select" );
				
				// Back returns to the daily window state.
				state_machine_.SetState< QuestSelectStateDailyChapter >();
			}
		}

		#endregion // チャプター選択画面

		#region INIT画面.

		/// <summary>
		/// ステートINIT.
		/// </summary>
		public class QuestSelectStateInitialize
			: StateBase< QuestSelectState >
		{
			/// <summary>
			/// Builds the tabs and user info after loading, then enters the state for the chosen
			/// tab. The fade and production step is skipped when a quest jump is pending.
			/// </summary>
			public QuestSelectStateInitialize() {}
			
			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateInitialize -- </color>" );
				
				// ACBファイルロード.
				GameSystem.instance.cri_manager.LoadACB( "main_bgm" );
				
				// 右上のボタンを初期化.
				state_machine_._UpRightButton.Initialize();
				
				// ユーザー情報の初期化.
				var user_param = GameSystem.instance.user_parameter_;
				// AP comes from the user parameters updated by SuccessEvent, while experience and
				// level come from the stored user data.
				state_machine_._UserInfo.
					InitializeAp( user_param.max_ap, user_param.current_ap );
				state_machine_._UserInfo.
					InitializeEx( state_machine_.user_data_.needExp, state_machine_.user_data_.exp );
				state_machine_._UserInfo.
					InitializeLevel( state_machine_.user_data_.lv );
				
				// Working copy of the default tab. Tabs that are not created redirect it to main
				// below.
				int default_index = state_machine_.default_tab_index_;

				bool main_quest_exist = false;
				bool daily_quest_exist = false;
				bool tower_quest_exist = false;
				bool chest_quest_exist = false;
				bool raid_quest_exist = false;
				{
					MasterQuestStages m_stages = GameSystem.instance.master_data_service.masterQuestStages;
					// Tab existence depends only on types present in the in-progress list. Main
					// also requires FindOpenStages for its stage to return at least one stage.
					state_machine_.break_quest_list_.ForEach(c => 
					                                         {
						if( c.type == 1 ){
							main_quest_exist = m_stages.FindOpenStages(c.type, c.stageId).Count > 0;
						}else if( c.type == 2 ){
							daily_quest_exist = true;
						}else if( c.type == 5 ){
							tower_quest_exist = true;
						}else if( c.type == 3 ){
							chest_quest_exist = true;
						}else if( c.type == 4 ){
							raid_quest_exist = true;
						}
					});
				}
				
				// メインクエストが存在するならタブを作る.
				if( main_quest_exist )
				{
					// Tab key 1. Pressing it records the index and enters the main window state.
					state_machine_._TabCtr.TabSetting( 1, 
					                                  "メイン", 
					                                  () => 
					                                  {
						state_machine_.PlayCommonSE( "select" );
						state_machine_.current_tab_index_ = 1;
						state_machine_.SetState< QuestSelectStateChapter >();
					} );
				}
				
				// デイリーが存在するならタブを作る.
				if( daily_quest_exist )
				{
					state_machine_._TabCtr.TabSetting( 2, 
					                                  "デイリー", 
					                                  () => 
					                                  {
						state_machine_.PlayCommonSE( "select" );
						state_machine_.current_tab_index_ = 2;
						state_machine_.SetState< QuestSelectStateDailyChapter >();
					} );
				}
				// 他にないなら開いたタブをメインにする.
				else if( default_index == (int)QuestSelectTabIndex.Daily )
				{
					// For example, arriving with the daily index 2 when no daily record exists
					// opens the main tab instead.
					default_index = (int)QuestSelectTabIndex.Main;
				}
				
				// トワークエストが存在するならタブを作る.
				if( tower_quest_exist )
				{
					// The tower, chest and raid tabs all use the same label text and are told
					// apart only by key and handler.
					state_machine_._TabCtr.TabSetting( 5, 
					                                  "イベント", 
					                                  () => 
					                                  {
						state_machine_.PlayCommonSE( "select" );
						state_machine_.current_tab_index_ = (int)QuestSelectTabIndex.Tower;
						state_machine_.SetState< QuestSelectStateTowerChapter >();
					} );
				}
				// 他にないなら開いたタブをメインにする.
				else if( default_index == (int)QuestSelectTabIndex.Tower )
				{
					// A tower default without a tower record falls back to main.
					default_index = (int)QuestSelectTabIndex.Main;
				}
				
				// 宝箱クエストが存在するならタブを作る.
				if( chest_quest_exist )
				{
					state_machine_._TabCtr.TabSetting( 3, 
					                                  "イベント", 
					                                  () => 
					                                  {
						state_machine_.PlayCommonSE( "select" );
						state_machine_.current_tab_index_ = 3;
						state_machine_.SetState< QuestSelectStateTreasureChestChapter >();
					} );
				}
				// 他にないならメインにする.
				else if( default_index == (int)QuestSelectTabIndex.Chest )
				{
					// A chest default without a chest record falls back to main.
					default_index = (int)QuestSelectTabIndex.Main;
				}
				
				// レイドクエストが存在するならタブを作る.
				if( raid_quest_exist )
				{
					state_machine_._TabCtr.TabSetting( 4, 
					                                  "イベント", 
					                                  () => 
					                                  {
						state_machine_.PlayCommonSE( "select" );
						state_machine_.current_tab_index_ = 4;
						state_machine_.SetState< QuestSelectStateRaidChapter >();
					} );
				}
				// 他にないならメインにする.
				else if( default_index == (int)QuestSelectTabIndex.Raid )
				{
					// A raid default without a raid record falls back to main.
					default_index = (int)QuestSelectTabIndex.Main;
				}
				
				// タブセット.
				state_machine_._TabCtr.CreateTab( TabController.TabType.Vertical, 11 );
				// The adjusted index becomes the current tab and opens it in the tab control
				// before any chapter state is entered.
				state_machine_.current_tab_index_ = default_index;
				state_machine_._TabCtr.InitializeOpenTab( state_machine_.current_tab_index_ );
				
				// 非表示のボスアイコンを生成.
				state_machine_._Window._RemBossToPool.Initialize( 10 );
				
				{
					// The daily tab is enabled unless a main record exists with a nonzero
					// chance.play. Having no main record leaves it enabled.
					WebClient.API.questListRespons.breakQuestData break_data =
						state_machine_.break_quest_list_.Find( c => c.type == 1 );
					bool play = ( break_data != null ) && ( break_data.chance.play != 0 );
					// タブの有効/無効の切り替え.
					state_machine_._TabCtr.SetTabActive( 2, !play );
				}
				
				// クエストの途中.
				if( state_machine_.quest_jump_param_ != null )
				{
					// With a pending jump, the fade, BGM and chest production are skipped.
					// Returning here also skips base.OnEnter.
					SwitchChapter( state_machine_.current_tab_index_ );
					return;
				}
				else
				{
					// フェードイン.
					GameSystem.instance.fade_controller.FadeIn( () => 
					{
						// Runs after the fade-in finishes, so the player info, BGM and next state
						// follow the fade.
						state_machine_._PlayerInfo.GetComponent<Common.MenuUIBase>().showUI ();
						// BGM再生.
						GameSystem.instance.cri_manager.PlayBGM( "main_bgm", "home", null, 500 );

						// 宝箱クエストが存在するなら情報を取る.
						bool play_prod = false;
						if( chest_quest_exist )
						{
							WebClient.API.questListRespons.breakQuestData break_data =
								state_machine_.break_quest_list_.Find( c => c.type == 3 );
							if( break_data != null )
							{
								WebClient.API.questListRespons.eventData event_data = break_data.eventData;
								// The chest animation plays only when the chest level rose. For
								// example, beforeUpgrade 1 and afterUpgrade 2 plays it, while
								// equal values go straight to the tab's state.
								if( event_data.beforeUpgrade < event_data.afterUpgrade )
								{
									// プロダクション再生する必要あり.
									play_prod = true;
								}
							}
						}

						// The production state opens the chest tab itself when it finishes.
						if( play_prod )
						{
							//演出をしてからのチャプター表示.
							state_machine_.SetState< QuestSelectStateTreasureChestProd >();
						}
						else
						{
							SwitchChapter( state_machine_.current_tab_index_ );
						}
					} );
				}
				
				// Runs right away, before the fade callback above fires.
				base.OnEnter();
			}

			/// <summary>
			/// チャプターを切り替えます.
			/// </summary>
			/// <param name="index">Index.</param>
			private void SwitchChapter( int index )
			{
				// Maps a tab index to its window state. An index outside 1 to 5 leaves the current
				// state unchanged.
				switch( index )
				{
				case (int)QuestSelectTabIndex.Main:
					state_machine_.SetState< QuestSelectStateChapter >();
					break;
					
				case (int)QuestSelectTabIndex.Daily:
					state_machine_.SetState< QuestSelectStateDailyChapter >();
					break;
					
				case (int)QuestSelectTabIndex.Chest:
					state_machine_.SetState< QuestSelectStateTreasureChestChapter >();
					break;
					
				case (int)QuestSelectTabIndex.Raid:
					state_machine_.SetState< QuestSelectStateRaidChapter >();
					break;
				case (int)QuestSelectTabIndex.Tower:
					state_machine_.SetState< QuestSelectStateTowerChapter >();
					break;
				}
			}
		}
		#endregion

		#region INIT画面.

		/// <summary>
		/// ステートINIT.
		/// </summary>
		public class QuestSelectStateInitialize2
			: StateBase< QuestSelectState >
		{
			/// <summary>
			/// Alternative initialisation that sets up user info and routes to the
			/// QuestSelectStateList* states without building tabs.
			/// </summary>
			public QuestSelectStateInitialize2() {}
			
			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateInitialize -- </color>" );
				
				// ACBファイルロード.
				GameSystem.instance.cri_manager.LoadACB( "main_bgm" );
				
				// 右上のボタンを初期化.
				state_machine_._UpRightButton.Initialize();
				
				// ユーザー情報の初期化.
				var user_param = GameSystem.instance.user_parameter_;
				state_machine_._UserInfo.
					InitializeAp( user_param.max_ap, user_param.current_ap );
				state_machine_._UserInfo.
					InitializeEx( state_machine_.user_data_.needExp, state_machine_.user_data_.exp );
				state_machine_._UserInfo.
					InitializeLevel( state_machine_.user_data_.lv );

				// Uses the default tab as it is, with no fallback for missing quest types.
				state_machine_.current_tab_index_ = state_machine_.default_tab_index_;
				
				// クエストの途中.
				if( state_machine_.quest_jump_param_ != null )
				{
					SwitchChapter( state_machine_.current_tab_index_ );
					return;
				}
				else
				{
					// フェードイン.
					GameSystem.instance.fade_controller.FadeIn( () => 
					{
						state_machine_._PlayerInfo.GetComponent<Common.MenuUIBase>().showUI ();
						// BGM再生.
						GameSystem.instance.cri_manager.PlayBGM( "main_bgm", "home", null, 500 );
						
						SwitchChapter( state_machine_.current_tab_index_ );
					} );
				}
				
				base.OnEnter();
			}

			/// <summary>
			/// チャプターを切り替えます.
			/// </summary>
			/// <param name="index">Index.</param>
			private void SwitchChapter( int index )
			{
				// Only main, daily and raid have list states here. Other indices leave the state
				// unchanged.
				switch( index )
				{
				case (int)QuestSelectTabIndex.Main:
					state_machine_.SetState< QuestSelectStateListChapter >();
					break;
					
				case (int)QuestSelectTabIndex.Daily:
					state_machine_.SetState< QuestSelectStateListDaily >();
					break;
					
				case (int)QuestSelectTabIndex.Raid:
					state_machine_.SetState< QuestSelectStateListRaid >();
					break;
				}
			}
		}
		#endregion


	#region メインクエストステート.

		#region メインクエストリスト.

		/// <summary>
		/// Base for the QuestSelectStateList* screens: it binds Home and Back handlers, lets
		/// subclasses fill _QuestList through CreateQuestList, reveals the root and clears the list
		/// on exit.
		/// </summary>
		public class QuestSelectStateList
			: StateBase< QuestSelectState >
		{
			public QuestSelectStateList() {}
			
			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				//--ボタンをHomeに変更.
				state_machine_._UpRightButton.HomeButtonEventHandller = OnHomeButton;
				// Both handlers are bound, while the visible button is set to Home. Subclasses may
				// switch it to Back after this OnEnter.
				state_machine_._UpRightButton.BackButtonEventHandller = OnBackButton;
				state_machine_._UpRightButton.ChengeButton( QuestSelectUpRightButton.ButtonType.HomeButton );
				GameSystem.instance.android_backkey.Reset();
				GameSystem.instance.android_backkey.SetEvent( OnHomeButton );

				// Subclass list building runs here, inside base OnEnter, before the code a
				// subclass places after its base.OnEnter call.
				CreateQuestList();
				
				// オブジェクトを表示する.
				state_machine_.OpenObjectRoot();

				base.OnEnter();
			}
			
			protected virtual void CreateQuestList(){}

			/// <summary>
			/// 現在のデータを作成します.
			/// </summary>
			/// <returns>The current type data.</returns>
			/// <param name="type">Type.</param>
			/// <param name="stageID">Stage I.</param>
			/// <param name="episoderID">Episoder I.</param>
			/// <param name="newFlg">New flg.</param>
			public WebClient.API.questListRespons.CurrentTypeData CreateCurrentTypeData( int type, int stageID, int episoderID, bool newFlg )
			{
				// Builds a current-entry row from values. The bool newFlg becomes 1 or 0 to match
				// the server field.
				WebClient.API.questListRespons.CurrentTypeData current_data =
					new WebClient.API.questListRespons.CurrentTypeData();
				current_data.type      = type;
				current_data.stageId   = stageID;
				current_data.episodeId = episoderID;
				current_data.newFlg    = newFlg == true ? 1 : 0;
				
				return current_data;
			}

			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				//--ボタンをHomeに変更.
				state_machine_._UpRightButton.BackButtonEventHandller = null;
				// Both handlers and the back key are cleared so the next state starts unbound.
				state_machine_._UpRightButton.HomeButtonEventHandller = null;
				GameSystem.instance.android_backkey.Reset();
				
				// ラベルOFF.
				state_machine_._SelectLabel.gameObject.SetActive( false );
				
				// リストを全て削除する.
				state_machine_._Chapter.RemoveAllItems();
				
				// Also hides the label and empties _Chapter, so every list entry rebuilds its
				// items.
				base.OnExit();
			}
			
			/// <summary>
			/// Home.
			/// </summary>
			protected virtual void OnHomeButton()
			{
				state_machine_.PlayCommonSE( "select" );
				Debug.Log( "<color=blue> Homeボタンへ戻る </color>" );
				// Same home transition as in the chapter states.
				GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
			}
			
			/// <summary>
			/// バックボタン.
			/// </summary>
			protected virtual void OnBackButton()
			{
			}
		}
		
		/// <summary>
		/// チャプターリスト.
		/// </summary>
		public class QuestSelectStateListBase
			: StateBase< QuestSelectState >
		{
			/// <summary>
			/// Base for the item-list states: it binds Back on the button and on the Android key,
			/// lays out the grid once items exist, and clears everything on exit.
			/// </summary>
			public QuestSelectStateListBase() {}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				// Subclasses create their items before calling this, so the Reposition below lays
				// out the finished list.
				state_machine_._UpRightButton.BackButtonEventHandller = OnBackButton;
				state_machine_._UpRightButton.ChengeButton( QuestSelectUpRightButton.ButtonType.BackButton );
				GameSystem.instance.android_backkey.Reset();
				GameSystem.instance.android_backkey.SetEvent( OnBackButton );
				
				// Grid.
				state_machine_._Chapter.Reposition( true );
				
				// Subclasses override OnBackButton to choose the previous state.
				base.OnEnter();
			}
			
			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				state_machine_._UpRightButton.BackButtonEventHandller = null;
				GameSystem.instance.android_backkey.Reset();
				
				// ラベルOFF.
				state_machine_._SelectLabel.gameObject.SetActive( false );
				
				// リストを全て削除する.
				state_machine_._Chapter.RemoveAllItems();
				
				base.OnExit();
			}
			
			
			/// <summary>
			/// バック.
			/// </summary>
			protected virtual void OnBackButton()
			{
			}
		}

		/// <summary>
		/// メインクエストのチャプターリスト画面.
		/// </summary>
		public class QuestSelectStateListChapter
			: QuestSelectStateList
		{
			
			/// <summary>
			/// Main chapter list built on QuestSelectStateList. Items are created before
			/// base.OnEnter, and Reposition runs afterwards.
			/// </summary>
			public QuestSelectStateListChapter() {}
			
			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateChapterList -- </color>" );
				
				// ラベルON.
				state_machine_._SelectLabel.gameObject.SetActive( true );
				// ラベルセット.
				state_machine_._SelectLabel.SettingLabel( QuestSelectLabel.QuestSelectType.Chapter );
				
				// 現在のメインクエストのステージ.
				WebClient.API.questListRespons.CurrentTypeData current_stage_data =
					state_machine_.current_type_list_.Find( c => c.type == 1 );
				
				// メインクエストが進行中.
				if( current_stage_data != null )
				{
					//! 現在のクエストステージ.
					MasterQuestStageData main_stage_data =
						GameSystem.instance.master_data_service.
							masterQuestStages.FindStage( current_stage_data.stageId );
					
					// ステージがあるなら生成.
					if( main_stage_data != null )
					{
						//! 途中のステージ.
						WebClient.API.questListRespons.breakQuestData break_data =
							state_machine_.break_quest_list_.
								Find( c => c.type == 1 );

						//! 途中中のクエストデータ.
						MasterQuestStageData break_stage_data = null;
						// The in-progress record is optional. Without it, no chapter gets the
						// search icon.
						if( break_data != null )
						{
							break_stage_data =
								GameSystem.instance.master_data_service.masterQuestStages.FindStage( break_data.stageId );
						}
						
						// Creates chapters 1 up to the current section. The last chapter gets the
						// new icon, and the broken record's section gets the search icon.
						for( int i = 1; i <= main_stage_data.questSectionId; ++i )
						{
							bool is_break = break_stage_data != null && i == break_stage_data.questSectionId && break_data != null && break_data.IsBreak();
							CreateChapterItem( i, 
							                  ( i == main_stage_data.questSectionId ), 
							                  is_break );
						}
					}
				}
				
				base.OnEnter();

				// Grid.
				state_machine_._Chapter.Reposition( true );
			}
			
			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				// Clears this state's chapter items, then base OnExit unbinds handlers and hides
				// the label.
				state_machine_._Chapter.RemoveAllItems();

				base.OnExit();
			}
			
			/// <summary>
			/// チャプターのアイテム生成.
			/// </summary>
			/// <param name="chapter">Chapter.</param>
			/// <param name="is_new">If set to <c>true</c> is new.</param>
			/// <param name="is_break">If set to <c>true</c> is break.</param>
			private void CreateChapterItem( int chapter, bool is_new, bool is_break )
			{			
				// All chapter items share the all-chapters banner and differ only in their label
				// and icons.
				Transform item = state_machine_._Chapter.CreateItemInstance();
				QuestSelectStageItem select_item = item.GetComponent< QuestSelectStageItem >();
				select_item.SelectItem( QuestSelectStageItem.ItemType.Chapter );
				select_item.GetChapterItem.SetChapter( string.Format( "{0}章", chapter ) );
				select_item.SetBanner( state_machine_.texture_loader_.GetTexture( "banner_quest_main_chapterall" ), new Vector2( 800f, 206f ) );
				select_item.EnableNewIcon( is_new );
				select_item.GetChapterItem.EnableSerchIcon( is_break );
				
				// 選択イベント.
				EventDelegate.Set( select_item.GetComponent<UIButton>().onClick, () => 
				                  {
					// Each item's lambda captures its own chapter number.
					OnItemButton( chapter );
				} );
				
				state_machine_._Chapter.AddItem( item );
			}
			
			/// <summary>
			/// アイテムボタンイベント.
			/// </summary>
			/// <param name="chapter">Chapter.</param>
			private void OnItemButton( int chapter )
			{
				state_machine_.PlayCommonSE( "select" );
				state_machine_.chapter_id_ = chapter;
				// chapter_id_ is set first, so QuestSelectStateListMain filters stages by it.
				state_machine_.SetState< QuestSelectStateListMain >();
			}
		}
		
		/// <summary>
		/// メインクエストのステージリスト.
		/// </summary>
		public class QuestSelectStateListMain
			: QuestSelectStateList
		{
			public QuestSelectStateListMain() {}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateListMain -- </color>" );
				
				// base.OnEnter builds the list through CreateQuestList, then the up-right button
				// is switched to Back. The Android back key stays bound to Home by the base.
				base.OnEnter();

				// ラベルON.
				state_machine_._SelectLabel.gameObject.SetActive( true );
				// ラベルセット.
				state_machine_._SelectLabel.SettingLabel( QuestSelectLabel.QuestSelectType.Stage );

				state_machine_._UpRightButton.ChengeButton( QuestSelectUpRightButton.ButtonType.BackButton );
			}

			/// <summary>
			/// リストを生成します.
			/// </summary>
			protected override void CreateQuestList()
			{
				// Rows come from master data, not from the server list, because the found list is
				// cleared and refilled below.
				int questType = 1;
				
				// 現在のクエストデータ..
				var current_list = state_machine_.current_type_list_.FindAll( c => c.type == questType );
				// 途中のステージ
				WebClient.API.questListRespons.breakQuestData break_data = state_machine_.break_quest_list_.Find( c => c.type == questType );
				
				// 現在のデータ.
				WebClient.API.questListRespons.CurrentTypeData current_stage_data =
					state_machine_.current_type_list_.Find( c => c.type == questType );
				// Without a current main entry, the type-1 FindAll result is also empty, so an
				// empty list is opened.
				if( current_stage_data != null )
				{
					// 現在のステージID.
					int current_stage_id = current_stage_data.stageId;
					
					// チャプターが一致しメインクエストタイプ.
					var stage_list = GameSystem.instance.master_data_service.
						masterQuestStages.FindOpenStages( questType ).
							Where( c => c.questSectionId == state_machine_.chapter_id_  &&
							       c.questStageId <= current_stage_id &&
							       c.questStageId != 999001 &&
							       c.questStageId != 999002 ).ToList();

					// リストを消す.
					current_list.Clear();

					for( int i = 0; i < stage_list.Count; ++i )
					{
						MasterQuestStageData stage_data = stage_list[ i ];
						
						// 一番後ろのデータはNewフラグの対象.
						bool is_new = ( stage_data.questStageId == current_stage_data.stageId );
						// The stage id fills both stageId and episodeId. Only the current stage's
						// row is flagged new.
						current_list.Add( CreateCurrentTypeData( questType, 
			                                                    stage_data.questStageId, 
			                                                    stage_data.questStageId,
			                                                    is_new ) );
					}
				}
				
				// A non-null record means a start request, which goes through the adventure check.
				// A null record means back, which returns to the chapter list.
				state_machine_._QuestList.Open( current_list, 
				                               break_data, 
				                               ( current, b, button ) => {
					if( b != null )
					{
						state_machine_.MainQuestStartEvent( current.stageId );
					}
					else
					{
						OnBackButton();
					}
				} );
			}

			protected override void OnBackButton()
			{
				state_machine_.PlayCommonSE( "select" );
				state_machine_.SetState< QuestSelectStateListChapter >();
			}
		}

		#endregion // メインクエストリスト.

		#region デイリーリスト.

		/// <summary>
		/// デイリーのリスト画面.
		/// </summary>
		public class QuestSelectStateListDaily
			: QuestSelectStateList
		{
			public QuestSelectStateListDaily() {}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateListDaily -- </color>" );
				
				base.OnEnter();

				// ラベルON.
				state_machine_._SelectLabel.gameObject.SetActive( true );
				// ラベルセット.
				state_machine_._SelectLabel.SettingLabel( QuestSelectLabel.QuestSelectType.Stage );
			}
			
			/// <summary>
			/// リストを生成します.
			/// </summary>
			protected override void CreateQuestList()
			{
				// Daily rows are the type-2 server entries in received order, unsorted.
				int questType = 2;
				
				// 現在のクエストデータ..
				var current_list = state_machine_.current_type_list_.FindAll( c => c.type == questType );
				
				// 途中のステージ
				WebClient.API.questListRespons.breakQuestData break_data = state_machine_.break_quest_list_.Find( c => c.type == questType );
				
				// Starts the chosen daily directly, or returns to the home menu when no record is
				// passed.
				state_machine_._QuestList.Open( current_list, 
				                               break_data, 
				                               ( current, b, button ) => {
					if( b != null )
					{
						state_machine_.QuestStartEvent( current.stageId );
					}
					else
					{
						OnHomeButton();
					}
				} );
			}
		}

		#endregion // デイリーリスト.

		#region レイドリストクエスト画面.
		/// <summary>
		/// ステートレイドチャプター.
		/// </summary>
		public class QuestSelectStateListRaid
			: QuestSelectStateList
		{
			/// <summary>
			/// Stage, event and type of the raid. They are taken from the record at enter or from
			/// the start button's record, and are used by start and helper requests.
			/// </summary>
			private int stage_id_ = 0;
			private int event_id_ = 0;
			private int quest_type_ = 0;
			
			/// <summary>
			/// Cleared during a quest jump, so the automatic start or helper request plays no
			/// sound.
			/// </summary>
			private bool is_play_se = true;
			
			public QuestSelectStateListRaid() {}

			protected override void CreateQuestList()
			{
				int questType = 4;
				
				// 現在のクエストデータ..
				var current_list = state_machine_.current_type_list_.FindAll( c => c.type == questType );

				// 途中のステージ
				WebClient.API.questListRespons.breakQuestData break_data = state_machine_.break_quest_list_.Find( c => c.type == questType );
				
				state_machine_._QuestList.Open( current_list, 
				                               break_data, 
				                               ( current, b, button ) => {
					if( b != null )
					{
						// With a record present, the ranking button opens ranking and the start
						// button stores that record's ids before starting.
						if( button == QuestCommon.QuestItem.QuestItemButtonType.kRanking )
						{
							OnRewardAndRankButton();
						}
						else if( button == QuestCommon.QuestItem.QuestItemButtonType.kStart )
						{
							stage_id_ = b.stageId;
							event_id_ = b.eventData.eventId;
							quest_type_ = b.type;

							OnStartButton();
						}
					}
					else
					{
						OnHomeButton();
					}
				} );
			}

			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateListRaid -- </color>" );

				// ラベルON.
				state_machine_._SelectLabel.gameObject.SetActive( true );
				// ラベルセット.
				state_machine_._SelectLabel.SettingLabel( QuestSelectLabel.QuestSelectType.Stage );

				// 途中のステージがあるならば取得する.
				var break_data = state_machine_.break_quest_list_.Find( c => c.type == (int)QuestSelectState.QuestSelectTabIndex.Raid );
				// Because Find already filtered on the raid type, is_event is true whenever a
				// record exists. The helper button therefore shows exactly when raidSupport is
				// positive.
				if( break_data != null )
				{
					stage_id_ = break_data.stageId;
					event_id_ = break_data.eventData.eventId;
					quest_type_ = break_data.type;

					// @note 中のデータからイベントかどうかチェック.
					bool is_event = break_data.type == (int)QuestSelectState.QuestSelectTabIndex.Raid;
					state_machine_._RaidHelpButton.gameObject.SetActive( is_event && 
					                                                    ( break_data.eventData.raidSupport > 0 ) );
				}

				// クエストジャンプの場合はそのまま遷移する.
				if( state_machine_.quest_jump_param_ != null )
				{
					// A jump opens the helper request when is_jump_raid_help_ is set, and
					// otherwise starts the raid.
					is_play_se = false;
					if( state_machine_.quest_jump_param_.is_jump_raid_help_ )
					{
						OnRaidHelpButton();
					}
					else
					{
						OnStartButton();
					}
					// Returning skips the handler binding and base.OnEnter, so no list is built
					// before the scene changes.
					return;
				}

				// The helper button is bound only when the state stays on screen, and OnExit
				// removes it.
				EventDelegate.Set( state_machine_._RaidHelpButton.onClick, OnRaidHelpButton );
				
				base.OnEnter();
			}
			
			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				EventDelegate.Remove( state_machine_._RaidHelpButton.onClick, OnRaidHelpButton );
				
				base.OnExit();
			}	
			
			/// <summary>
			/// 開始ボタン.
			/// </summary>
			private void OnStartButton()
			{
				if( is_play_se )
				{
					state_machine_.PlayCommonSE( "select" );
				}
				
				state_machine_.QuestStartEvent( stage_id_ );
			}
			
			/// <summary>
			/// 報酬とランキングボタン.
			/// </summary>
			private void OnRewardAndRankButton()
			{
				state_machine_.RewardAndRankEvent( (int)QuestSelectTabIndex.Raid );
			}
			
			/// <summary>
			/// 助っ人に依頼ボタン.
			/// </summary>
			private void OnRaidHelpButton()
			{
				if( is_play_se )
				{
					state_machine_.PlayCommonSE( "select" );
				}
				
				// The helper request scene receives the event id and quest type saved by OnEnter
				// or the start callback.
				ReliefSettingParameter param = new ReliefSettingParameter( event_id_, quest_type_ );

				//助っ人依頼の遷移.
				GameSystem.instance.scene_manager.NextScene( SceneName.Relief, null, param );
			}
		}
		#endregion // レイドリストクエスト画面.


	#endregion // メインクエストステート.


	#region レイドクエスト画面.

		/// <summary>
		/// ステートレイドチャプター.
		/// </summary>
		public class QuestSelectStateRaidChapter
			: QuestSelectStateChapterBase
		{
			/// <summary>
			/// Raid ids are read from the type-4 record at enter and reused by the start and helper
			/// buttons.
			/// </summary>
			private int stage_id_ = 0;
			private int event_id_ = 0;
			private int quest_type_ = 0;

			private bool is_play_se = true;
			
			public QuestSelectStateRaidChapter() {}
			
			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateRaidChapter -- </color>" );

				//クエストウィンドウセッティング開始.
				var break_data = state_machine_.break_quest_list_.Find( c => c.type == (int)QuestSelectState.QuestSelectTabIndex.Raid );
				
				// Requires a raid in-progress record, since its fields are read directly.
				stage_id_ = break_data.stageId;
				event_id_ = break_data.eventData.eventId;
				quest_type_ = break_data.type;
				
				// ウィンドウをセットアップ.
				state_machine_._Window.SetBreakData( break_data, state_machine_.texture_loader_, state_machine_.real_time_timer_ );

				// クエストジャンプの場合はそのまま遷移する.
				if( state_machine_.quest_jump_param_ != null )
				{
					// A quest jump acts at once with no sound, then returns before any buttons are
					// bound or base.OnEnter runs.
					is_play_se = false;
					if( state_machine_.quest_jump_param_.is_jump_raid_help_ )
					{
						OnRaidHelpButton();
					}
					else
					{
						OnStartButton();
					}
					return;
				}

				// クエストジャンプがない場合、ボタンイベントを登録する.
				EventDelegate.Set( state_machine_._Window._StartButton.onClick, OnStartButton );
				// Start, ranking, team edit and helper buttons on the shared window are all bound
				// for this state.
				EventDelegate.Set( state_machine_._Window._RankAndRewordButton.onClick, OnRewardAndRankButton );
				EventDelegate.Set( state_machine_._Window._TeamEditButton.onClick, OnTeamEditButton );
				EventDelegate.Set( state_machine_._Window._RaidHelpButton.onClick, OnRaidHelpButton );
				
				base.OnEnter();
			}
			
			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				// Also detaches the Home handler and back key, matching the base cleanup.
				state_machine_._Window.gameObject.SetActive( false );
				state_machine_._UpRightButton.HomeButtonEventHandller = null;
				GameSystem.instance.android_backkey.Reset();
				
				EventDelegate.Remove( state_machine_._Window._StartButton.onClick, OnStartButton );
				EventDelegate.Remove( state_machine_._Window._RankAndRewordButton.onClick, OnRewardAndRankButton );
				EventDelegate.Remove( state_machine_._Window._RaidHelpButton.onClick, OnRaidHelpButton );
				base.OnExit();
			}
			
			/// <summary>
			/// 開始ボタン.
			/// </summary>
			private void OnStartButton()
			{
				if( is_play_se )
				{
					state_machine_.PlayCommonSE( "select" );
				}
				
				// When the window's _isEntry is 0, a popup explains the unlock requirement and its
				// OK button does nothing. Any other value starts the raid.
				if( state_machine_._Window._isEntry == 0 )
				{
					string msg = "このイベントに参加するためには" + "\n" + "女の子が４人以上開放されていることが必要です。";
					List< KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback > > button_type = 
						new List< KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback > >();
					button_type.Add( new KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >(
						CommonPopUpWindow.ButtonType.OK, () =>{} ) );
					GameSystem.instance.common_popup_window.Open( msg, button_type );
				}
				else
				{
					// クエスト開始処理.
					state_machine_.QuestStartEvent( stage_id_ );
				}
			}
			
			/// <summary>
			/// 報酬とランキングボタン.
			/// </summary>
			private void OnRewardAndRankButton()
			{
				state_machine_.RewardAndRankEvent( (int)QuestSelectTabIndex.Raid );
			}
			
			/// <summary>
			/// チーム編集ボタン.
			/// </summary>
			private void OnTeamEditButton()
			{
				// Team editing receives the raid type and the party type that the window holds.
				state_machine_.TeamEditEvent( (int)QuestSelectTabIndex.Raid, state_machine_._Window._PartyType );
			}
			
			/// <summary>
			/// 助っ人に依頼ボタン.
			/// </summary>
			private void OnRaidHelpButton()
			{
				if( is_play_se )
				{
					state_machine_.PlayCommonSE( "select" );
				}
				
				// Same helper request as the raid list state, using the ids stored at enter.
				ReliefSettingParameter param = new ReliefSettingParameter( event_id_, quest_type_ );

				//助っ人依頼の遷移.
				GameSystem.instance.scene_manager.NextScene( SceneName.Relief, null, param );
			}
		}

	#endregion // レイドクエスト画面.


	#region トワークエスト画面.

		/// <summary>
		/// ステートトワーチャプター.
		/// </summary>
		public class QuestSelectStateTowerChapter
			: QuestSelectStateChapterBase
		{
			/// <summary>
			/// Tower stage taken from the type-5 record at enter and started directly by the Start
			/// button.
			/// </summary>
			private int stage_id_ = 0;
			
			public QuestSelectStateTowerChapter() {}
			
			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateTowerChapter -- </color>" );
				
				//クエストウィンドウセッティング開始.
				var break_data = state_machine_.break_quest_list_.Find( c => c.type == 5 );
				
				// Requires a tower in-progress record.
				stage_id_ = break_data.stageId;
				
				// ウィンドウをセットアップ.
				state_machine_._Window.SetBreakData( break_data, state_machine_.texture_loader_, state_machine_.real_time_timer_ );
				
				EventDelegate.Set( state_machine_._Window._StartButton.onClick, OnStartButton );
				// Only the start and ranking buttons are bound for the tower.
				EventDelegate.Set( state_machine_._Window._RankAndRewordButton.onClick, OnRewardAndRank );
				
				base.OnEnter();
			}
			
			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				state_machine_._Window.gameObject.SetActive( false );

				EventDelegate.Remove( state_machine_._Window._StartButton.onClick, OnStartButton );
				EventDelegate.Remove( state_machine_._Window._RankAndRewordButton.onClick, OnRewardAndRank);

				base.OnExit();
			}
			
			/// <summary>
			/// 開始ボタン.
			/// </summary>
			private void OnStartButton()
			{
				state_machine_.PlayCommonSE( "select" );
				
				// クエスト開始処理.
				state_machine_.QuestStartEvent( stage_id_ );
			}

			/// <summary>
			/// 報酬とランキングボタン.
			/// </summary>
			private void OnRewardAndRank()
			{
				// Ranking uses the tower's current stage and its matching in-progress record.
				state_machine_.RewardAndRankEvent( (int)QuestSelectTabIndex.Tower );
			}
		}
	#endregion // トワークエスト画面.


	#region 宝箱クエスト画面.

		/// <summary>
		/// ステートチェストチャプター.
		/// </summary>
		public class QuestSelectStateTreasureChestChapter
			: QuestSelectStateChapterBase
		{
			/// <summary>
			/// Chest stage taken from the type-3 record at enter.
			/// </summary>
			private int stage_id_ = 0;

			public QuestSelectStateTreasureChestChapter() {}
			
			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				Debug.Log( "<color=blue> -- QuestSelectStateChestChapterChapter -- </color>" );

				{
					WebClient.API.questListRespons.breakQuestData break_data = 
						state_machine_.break_quest_list_.Find( c => c.type == 3 );
					
					// Requires a chest in-progress record, whose stage is started by the Start
					// button.
					stage_id_ = break_data.stageId;

					// ウィンドウをセットアップ.
					state_machine_._Window.SetBreakData( break_data, state_machine_.texture_loader_, state_machine_.real_time_timer_ );
				}

				EventDelegate.Set( state_machine_._Window._StartButton.onClick, OnStartButton );
				EventDelegate.Set( state_machine_._Window._RankAndRewordButton.onClick, OnRewardAndRank );
				
				base.OnEnter();
			}
			
			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				state_machine_._Window.gameObject.SetActive( false );
				
				EventDelegate.Remove( state_machine_._Window._RankAndRewordButton.onClick, OnStartButton );
				EventDelegate.Remove( state_machine_._Window._RankAndRewordButton.onClick, OnRewardAndRank );
				
				base.OnExit();
			}
			
			/// <summary>
			/// 開始ボタン.
			/// </summary>
			private void OnStartButton()
			{
				state_machine_.PlayCommonSE( "select" );

				// クエスト開始処理.
				state_machine_.QuestStartEvent( stage_id_ );
			}
			
			/// <summary>
			/// 報酬とランキングボタン.
			/// </summary>
			private void OnRewardAndRank()
			{
				// Ranking uses the chest's current stage and its matching in-progress record.
				state_machine_.RewardAndRankEvent( (int)QuestSelectTabIndex.Chest );
			}
		}
	#endregion // 宝箱クエスト画面.


	#region 宝箱演出ステート.

		/// <summary>
		/// 宝箱演出ステート.
		/// </summary>
		public class QuestSelectStateTreasureChestProd
			: StateBase< QuestSelectState >
		{
			/// <summary>
			/// Plays the chest level-up animation instead of the screen, then shows the reward
			/// message. Its OK button restores the screen on the chest tab.
			/// </summary>
			public QuestSelectStateTreasureChestProd() {}
			
			/// <summary>
			/// ステートに入った時の処理.
			/// </summary>
			public override void OnEnter()
			{
				// The quest screen root is hidden while the production root is shown.
				state_machine_._QuestSelectRoot.SetActive( false );
				state_machine_._TreasureChestProdRoot.SetActive( true );
				
				QuestSelectTreasureChestProd prod =
					state_machine_._TreasureChestProdRoot.GetComponent<QuestSelectTreasureChestProd>();
				// 終了イベント.
				prod.FinishEvent = () => 
				{
					// Runs when the production finishes. It builds a single-OK popup whose
					// callback releases the production and moves to the chest window state.
					Debug.Log( "終わったよ" );

					/// @note 開く時の選択肢が「OK」の一つしかないので書き直し.
					List< KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback > > button_type = 
						new List< KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback > >();
					button_type.Add( new KeyValuePair< CommonPopUpWindow.ButtonType, EventDelegate.Callback >(
						CommonPopUpWindow.ButtonType.OK, 
						() => 
						{
							// プロダクションの削除処理.
							prod.ReleaseProd();
							
							// Swaps the roots back and selects chest tab 3 before entering the
							// chest chapter state, so the tab matches the state.
							state_machine_._QuestSelectRoot.SetActive( true );
							state_machine_._TreasureChestProdRoot.SetActive( false );

							state_machine_.current_tab_index_ = (int)QuestSelectTabIndex.Chest;
							state_machine_._TabCtr.InitializeOpenTab( state_machine_.current_tab_index_ );
							
							state_machine_.SetState< QuestSelectStateTreasureChestChapter >();
					} ) );

					// 宝箱のメッセージ.
					int after_upgrade = state_machine_.break_quest_list_.Find( c => c.type == (int)QuestSelectTabIndex.Chest ).eventData.afterUpgrade;
					// The popup message is the master reward text for the new chest level. The
					// indexer must resolve afterUpgrade here, with no fallback.
					string masg = GameSystem.instance.master_data_service.masterEventUpRewards[  after_upgrade ].msg;
					
					string msg = string.Format( masg );

					GameSystem.instance.common_popup_window.Open( msg, button_type );
				};
					
				// 現在の宝箱のLVを取得.
				WebClient.API.questListRespons.eventData event_data =
					state_machine_.break_quest_list_.Find( c => c.type == (int)QuestSelectTabIndex.Chest ).eventData;
				// FinishEvent is assigned before ShowProd starts, so it is in place when the
				// production completes.
				prod.ShowProd( event_data.beforeUpgrade, event_data.afterUpgrade );
				
				base.OnEnter();
			}
			
			/// <summary>
			/// ステートから抜ける時の処理.
			/// </summary>
			public override void OnExit()
			{
				base.OnExit();
			}
		}
	#endregion // 宝箱演出ステート.

	}
}
