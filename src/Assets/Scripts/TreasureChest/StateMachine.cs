/*
 * Runs the treasure chest map scene as nested states that share the outer component's fields.
 * StateAPILoad fetches map data for the event id taken in Start. It then either jumps to the chest
 * opening scene, or stores user data, loads the background and atlases in a coroutine and enters
 * StateInitialize. That state builds the exchange panel, timers, pooled area icons and user info,
 * fades in and enters StateMain, which wires the side buttons to other scenes. Tapping an area
 * enters StateQuestList, whose quest choice goes through QuestStartEvent to the Adventure or Quest
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WebClient;
using WebClient.API;
using WebClient.Struct;

namespace TreasureChest {

	public class StateMachine : StateMachineBase<StateMachine> {
		[SerializeField]
		Quest.QuestPlayerInfo	quest_player_info_;
		[SerializeField]
		Quest.QuestUserInfo		quest_user_info_;
		[SerializeField]
		UITexture				bg_texture_;
		[SerializeField]
		RightButton				right_button_;
		[SerializeField]
		GameObject				select_label_;
	    [SerializeField]
		QuestCommon.QuestList	quest_list_;
		[SerializeField]
		AreaPool				area_pool_;
		[SerializeField]
		QuestSaveDataObject			_QuestSaveDataObject;
		[SerializeField]
		MapTreasureDummyData	map_treasure_dummy_data_;
		[SerializeField]
		AreaTime				key_up_time_;
		[SerializeField]
		ExchangeInfo			exchange_info_;
		[SerializeField]
		CloudPool				cloud_pool_;

		/// <summary>
		/// Holds the first entry of the map response, set in StateAPILoad; the loading coroutine
		/// and every later state read it, so it must be set before they run.
		/// </summary>
		mapTreasureRespons.MapData	map_data_;
		bool						is_initialize_;
		int							event_id_;
		int							area_id_;
		int							party_type_;
		UIAtlasListData				treasure_chest_atlas_;
		UIAtlasListData				treasure_chest_icon_atlas_;
		UIAtlasListData				trade_material_atlas_;
		SceneParameter				scene_parameter_;
		/// <summary>
		/// Gates area icon taps: false by default, set true each time StateMain is entered and
		/// cleared on the first tap, so taps during the fade-in, or a second tap before the state
		/// changes, are ignored.
		/// </summary>
		bool						is_open_area_;
		/// <summary>
		/// Replaced by the response's breakQuest list, which may be null; StateQuestList checks for
		/// null and empty before taking the first entry.
		/// </summary>
		List<questListRespons.breakQuestData>		break_quest_list_ = new List<questListRespons.breakQuestData>();

		/// <summary>
		/// The Ranking2, TeamEdit and Exchange handlers set this false, and OnDestroy unloads the
		/// adv_bgm03 cue sheet only while it is true, so that sheet stays loaded when leaving for
		/// those scenes.
		/// </summary>
		bool						is_stop_bgm_ = true;
		
		public void PlayCommonSE( string cue_name ){
			GameSystem.instance.cri_manager.PlaySE("common_se", cue_name, null, false, 0);
		}
		
		/// <summary>
		/// Reads the event id before entering StateAPILoad, because that state sends it in its
		/// request; without a scene parameter it logs a warning and uses event id 39.
		/// </summary>
		protected override void Start(){
			Debug.Log( "<color=red> ## TreasureChestState ## </color>" );
			scene_parameter_ = GameSystem.instance.scene_manager.GetParameter<SceneParameter>();

			if( scene_parameter_ == null ) {
				Debug.LogWarning( "SceneParameter null error" );
				scene_parameter_ = new SceneParameter(39);
			}

			event_id_ = scene_parameter_.event_id_;
			SetState<StateAPILoad>();
			base.Start();
		}

		protected override void OnDestroy(){
			if( is_stop_bgm_ ) {
				GameSystem.instance.cri_manager.UnloadACB("adv_bgm03");
			}
			base.OnDestroy();
		}

		public class StateAPILoad : StateBase<StateMachine> {
			public override void OnEnter(){
				Debug.Log( "<color=blue> -- StateAPILoad -- </color>" );
				GameSystem.instance.loading_indicator.SetActive(true);
				mapTreasureAPI api = new mapTreasureAPI();
				api.success_handler = SuccessEvent;
				api.failure_handler = ErrorEvent;
				api.Request( state_machine_.event_id_ , 0);
				base.OnEnter();
			}

			public override void OnUpdate(){
				base.OnUpdate();
			}

			public override void OnExit(){
				base.OnExit();
			}

			/// <summary>
			/// Uses only the first map entry. If it carries a treasure box, control goes straight
			/// to the chest opening scene and returns before the AP and loading steps below, so the
			/// loading indicator is left shown.
			/// </summary>
			void SuccessEvent( mapTreasureRespons res ) {
				state_machine_.map_data_ = res.mapData[0];

				var map_data_ = res.mapData[0];

				// 宝箱開封へ遷移する処理
				if (map_data_.treasureBox != null) {
					var bb = CreateTreasureChestOpenParameter(map_data_.treasureBox);
					GameSystem.instance.scene_manager.NextScene( SceneName.TreasureChestOpen , null , bb );
					return;

				}
				
				// Copies AP, AP recovery time, break quests and party type from the response into
				// shared state, which StateInitialize, StateQuestList and StateMain read later.
				var user_parameter = GameSystem.instance.user_parameter_;
				user_parameter.setAP(map_data_.userData.ap, map_data_.userData.ap_max);
				user_parameter.setApRecoverTime(map_data_.userData.repairTime);
				state_machine_.break_quest_list_ = map_data_.breakQuest;
				state_machine_.party_type_ = map_data_.partyType;
				
				GameSystem.instance.loading_indicator.SetActive(false);
				
				// HPゲージ更新処理
				GameSystem.instance.user_parameter_.setApRecoverTime( map_data_.userData.repairTime );
				LoadTextureAndNext();

			}

			/// <summary>
			/// Code 3010 gets a popup whose OK stops the BGM and goes Home. Any other code opens
			/// the error window; if its callback gets true, 9999 re-enters StateAPILoad to request
			/// again and other codes go Home.
			/// </summary>
			void ErrorEvent( ErrorClass error ) {
				GameSystem.instance.loading_indicator.SetActive(false);

				if (error.code != 3010) {
					GameSystem.instance.error_window.Open(error, false, true, (bool is_cone) => {
						if (is_cone) {
							if (error.code == 9999) {
								state_machine_.SetState<StateAPILoad>();
							} else {
								GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
							}
						}
					});
				}
				// 3010 女の子の開放数が足りなくて、イベントに入れない場合
				else {
					var window_body = "このイベントに参加するためには\n女の子が４人以上開放されていることが必要です。";
					var Commonbutton_list = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
					Commonbutton_list.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>
					(CommonPopUpWindow.ButtonType.OK,
						() => {
							GameSystem.instance.cri_manager.StopBGM( 500 );
							GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu);
						}));
					GameSystem.instance.common_popup_window.Open(window_body, Commonbutton_list);
				}
			}

			/// <summary>
			/// Shows the loading indicator while textures load, then hides it and enters
			/// StateInitialize, which needs the background and atlases in place.
			/// </summary>
			void LoadTextureAndNext(){
				GameSystem.instance.loading_indicator.SetActive(true);
				LoadTextures(
					()=>{
						GameSystem.instance.loading_indicator.SetActive(false);
						state_machine_.SetState<StateInitialize>();
					}
				);
			}

			void LoadTextures( Action end_ev ){
				state_machine_.StartCoroutine( LoadCoroutine( () => {
					end_ev();
				} ));
			}

			/// <summary>
			/// Loads four bundles one after another, each waiting for its callback, in the order
			/// background, map atlas, icon atlas, trade material atlas; after one more frame it
			/// calls end_ev.
			/// </summary>
			IEnumerator LoadCoroutine( Action end_ev ){
				yield return LoadBG ( state_machine_.map_data_.bg , ( UnityEngine.Texture asset ) => {
					state_machine_.bg_texture_.mainTexture = asset;
				});

				yield return LoadAtlas( state_machine_.map_data_.atlas , ( UIAtlasListData atlas ) => {
					state_machine_.treasure_chest_atlas_ = atlas;
				});

				yield return LoadAtlas( state_machine_.map_data_.atlasIcon , ( UIAtlasListData atlas ) => {
					state_machine_.treasure_chest_icon_atlas_ = atlas;
				});

				yield return LoadAtlas( "atlas_trade_material" , ( UIAtlasListData atlas ) => {
					state_machine_.trade_material_atlas_ = atlas;
				});

				yield return null;
				
				end_ev();
				
			}

			/// <summary>
			/// Takes the bundle's first asset as the background texture; the WaitWhile keeps the
			/// coroutine suspended until the loader's callback sets is_finish.
			/// </summary>
			IEnumerator LoadBG( string bg_name , Action<UnityEngine.Texture> end_event ) {
				bool is_finish = false;
				GameSystem.instance.assetbundle_loader.LoadAssetBundle(
					bg_name ,
					( AssetBundle ab ) => {
						var list = ab.GetAllAssetNames();
						Texture bg = ab.LoadAsset<Texture>(list[0]);
						
						end_event( bg );
						is_finish = true;
					
				});
				
				yield return new WaitWhile( () =>{
					return !is_finish;
				});
			}

			IEnumerator LoadAtlas( string atlas_name , Action<UIAtlasListData> end_event ) {
				bool is_finish = false;
				GameSystem.instance.assetbundle_loader.LoadAssetBundle(
					atlas_name ,
					( AssetBundle ab ) => {

						var atlas = ab.LoadAsset<UIAtlasListData>( ab.GetAllAssetNames()[0] );
						// A missing atlas only logs an error; is_finish is still set so loading
						// goes on, and the target field keeps its previous value.
						if (null != atlas) {
							end_event(atlas);
						}
						else {
							Debug.LogError("N NotAtlas");
						}
						
						is_finish = true;

					});
				
				yield return new WaitWhile( () =>{
					return !is_finish;
				});
			}
			

			TreasureChestOpen.SceneParameter CreateTreasureChestOpenParameter(TreasureBox treasureBox) {
				TreasureChestOpen.SceneParameter param = new TreasureChestOpen.SceneParameter();

				param.event_id_ = state_machine_.event_id_;
				param.treasure_box_ = treasureBox;
				return param;
			}
		}

		public class StateInitialize : StateBase<StateMachine> {
			public override void OnEnter() {
				Debug.Log( "<color=blue> -- StateInitialize -- </color>" );
				// Loads the adv_bgm03 cue sheet here so it can play once the fade-in ends;
				// OnDestroy unloads it.
				GameSystem.instance.cri_manager.LoadACB("adv_bgm03");
				state_machine_.quest_player_info_.GetComponent<Common.MenuUIBase>().showUI(null);
				state_machine_.right_button_.Initialize();
				

				// 交換情報
				{
					// Fills the exchange panel with the normal and rare material counts and takes
					// its sprites from the map atlas and the trade material atlas loaded earlier.
					var exchange_info = state_machine_.exchange_info_;
					var market_lists = state_machine_.map_data_.marketList;
					exchange_info.Setup(
						market_lists.normalBaseItemCnt.cnt,
						market_lists.rareBaseItemCnt.cnt
					);
					exchange_info.SetSprite(
						exchange_info.bg ,
						state_machine_.treasure_chest_atlas_ , 
						"bar_material_00"
					);

					exchange_info.SetSprite(
						exchange_info.button_sprite ,
						state_machine_.treasure_chest_atlas_ , 
						"button_rainbow"
					);

					exchange_info.SetSprite(
						exchange_info.normal_icon ,
						state_machine_.trade_material_atlas_ ,
						GetSmallIconName(market_lists.normalBaseItemCnt.itemId,market_lists.normalBaseItemCnt.itemType)
					);
					exchange_info.SetSprite(
						exchange_info.rare_icon ,
						state_machine_.trade_material_atlas_ ,
						GetSmallIconName(market_lists.rareBaseItemCnt.itemId,market_lists.rareBaseItemCnt.itemType)
					);

					exchange_info.ShowUI();
				}

				// 確率UP
				var map_data = state_machine_.map_data_;
				if ( Utility.CheckDateTime(map_data.keyDropupStartTime , map_data.keyDropupEndTime) ){
					state_machine_.key_up_time_.Setup(
						new AreaTime.Parameter(
							map_data.keyDropupMsg,
							map_data.keyDropupStartTime,
							map_data.keyDropupEndTime,
							Definitions.TimeType.IncidenceUp,
							state_machine_.treasure_chest_atlas_,
							null
						),
						null,
						null
					);
				}
				

				foreach (var area_data_ in state_machine_.map_data_.areaDatas) {
					// 各エリアアイコンの生成処理
					var param = new AreaIcon.Parameter();
					param.atlas = state_machine_.treasure_chest_atlas_;
					param.atlas_icon = state_machine_.treasure_chest_icon_atlas_;
					param.object_sprite_name = area_data_.icon;
					param.position = new Vector3((float)area_data_.positionX, (float)area_data_.positionY, 0);
					param.area_id = area_data_.areaId;
					param.area_type = area_data_.areaType;
					param.area_name = area_data_.name;

					
					var key_now = area_data_.collectionItemCount;
					var key_total = area_data_.collectionItemCountTarget;

					// 目標数を超えた分は目標数で表示
					if (key_now > key_total) {
						key_now = key_total;
					}
					
					
					param.key_number = string.Format("{0}/{1}",key_now,key_total);
					param.key_now = key_now;
					param.key_max = key_total;

					var pool_object = state_machine_.area_pool_.Spawn();
					var area_icon = pool_object.GetComponent<AreaIcon>();
					// The tap callback acts only while is_open_area_ is true; it records the
					// tapped area id for StateQuestList and clears the flag before switching
					// state.
					area_icon.Setup( param , ( AreaIcon area_data_icon ) => {
						if (state_machine_.is_open_area_) {
							state_machine_.PlayCommonSE("select");
							state_machine_.area_id_ = area_data_icon.area_id;
							state_machine_.is_open_area_ = false;
							state_machine_.SetState<StateQuestList>();
						}
					});

					// Areas of type 1 start with the button disabled; when CheckDateTime accepts
					// their open times, an open timer is set whose first callback enables the
					// button and starts the open effect, and whose second disables it.
					if (area_data_.areaType == 1) {
						// リリーフまでの時間を表示
						if (Utility.CheckDateTime(area_data_.openStartTime , area_data_.openEndTime)) {
							area_icon.open_time.Setup(
								new AreaTime.Parameter(
									area_data_.openMsg,
									area_data_.openStartTime,
									area_data_.openEndTime,
									Definitions.TimeType.AreaOpen,
									state_machine_.treasure_chest_atlas_ , 
									area_icon.gameObject
								),
								( AreaTime time ) => {
									time.parent.GetComponent<AreaIcon>().SetButtonEnable(true);
									time.parent.GetComponent<AreaIcon>().StartOpenEffect();
								} , ( AreaTime time ) => {
									time.parent.GetComponent<AreaIcon>().SetButtonEnable(false);
								}
							);
						}

						area_icon.SetButtonEnable( false );
					}
				}
				
				// クラウドを生成
				{
					state_machine_.cloud_pool_.Setup( state_machine_.treasure_chest_atlas_ );

				}


				var user_parameter = GameSystem.instance.user_parameter_;
				var user_data = state_machine_.map_data_.userData;
				
				state_machine_.quest_user_info_.InitializeAp(user_parameter.max_ap, user_parameter.current_ap);
				state_machine_.quest_user_info_.InitializeEx(user_data.needExp,  user_data.exp);
				state_machine_.quest_user_info_.InitializeLevel(user_data.lv);

				// BGM starts and StateMain is entered only after the fade-in completes, so area
				// taps stay ignored until then.
				GameSystem.instance.fade_controller.FadeIn( () => {
					GameSystem.instance.cri_manager.PlayBGM( "adv_bgm03" , "adv03" , null , 500 );
					state_machine_.SetState<StateMain>();
				});
				
				
				base.OnEnter();
			}

			/// <summary>
			/// Builds the master item key as id_type, e.g. id 5 and type 2 give 5_2, and returns
			/// that item's image name with _s appended.
			/// </summary>
			string GetSmallIconName( int id , int type ) {
				string item_id = id.ToString() + "_" + type.ToString();
				var data = GameSystem.instance.master_data_service.masterItems[item_id];
				return data.img + "_s";
				
			} 
			
			
		}

		public class StateMain : StateBase<StateMachine> {

			public override void OnEnter(){
				Debug.Log( "<color=blue> -- StateMain -- </color>" );
				// Both the Home button and the Android back key lead to OnHomeButton; the back key
				// events are reset first.
				state_machine_.right_button_.HomeButtonEventHandller = OnHomeButton;
				GameSystem.instance.android_backkey.Reset();
				GameSystem.instance.android_backkey.SetEvent(OnHomeButton);

				// Takes the ranking background from the quest set of the first quest in the first
				// area. Each handler here clears itself before navigating, so a second tap cannot
				// start another scene change.
				state_machine_.right_button_.RewardButtonEventHandller = () => {
					var map_data = state_machine_.map_data_.areaDatas[0].questList[0];
					var stage_id = map_data.stageId;
					MasterQuestStageData select_stage_data = GameSystem.instance.master_data_service.masterQuestStages.FindStage(stage_id);
					MasterQuestSetData set_data = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(select_stage_data.questSetId);

					state_machine_.is_stop_bgm_ = false;
					state_machine_.right_button_.RewardButtonEventHandller = null;
					state_machine_.PlayCommonSE("select");
					RankingParam ranking_param = new RankingParam();
					ranking_param.bgName = set_data.background;
					ranking_param.eventId = state_machine_.event_id_;
					ranking_param.previousScene = SceneName.TreasureChest;
					ranking_param.previousSceneParam = state_machine_.scene_parameter_;
					GameSystem.instance.scene_manager.NextScene(SceneName.Ranking2, null, ranking_param);
				};

				state_machine_.right_button_.TeamEditButtonEventHandller = () => {
					state_machine_.right_button_.TeamEditButtonEventHandller = null;
					state_machine_.PlayCommonSE("select");
					state_machine_.is_stop_bgm_ = false;

					var edit_type = state_machine_.party_type_;
					var setting = new TeamEditSetting();
					setting.scene_name_ = SceneName.TreasureChest;
					setting.edit_type_ = edit_type;
					setting.parameter_ = state_machine_.scene_parameter_;
					GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit , null ,setting);
				};

				state_machine_.right_button_.ExchangeButtonEventHandller = () => {
					state_machine_.right_button_.ExchangeButtonEventHandller = null;
					state_machine_.PlayCommonSE("select");
					state_machine_.is_stop_bgm_ = false;

					GameSystem.instance.scene_manager.NextScene(SceneName.Exchange, null, new Exchange.SceneParameter(state_machine_.event_id_));
				};
				
				state_machine_.right_button_.ChangeButton( RightButton.ButtonType.HomeButton );

				if (!state_machine_.is_initialize_) {
					state_machine_.is_initialize_ = true;
				}

				state_machine_.is_open_area_ = true;
				base.OnEnter();
			}
			
			/// <summary>
			/// Leaves is_stop_bgm_ true, so OnDestroy unloads the BGM cue sheet when this scene is
			/// destroyed.
			/// </summary>
			protected virtual void OnHomeButton(){
				state_machine_.right_button_.HomeButtonEventHandller = null;
				state_machine_.PlayCommonSE("select");
				Debug.Log( "<color=blue> Homeボタンへ戻る </color>" );
				GameSystem.instance.scene_manager.NextScene( SceneName.HomeMenu );
			}
			
		}
		
		public class StateQuestList : StateBase<StateMachine> {

			/// <summary>
			/// Finds the tapped area by area_id_ and opens its quest list with the first break
			/// quest, or null when that list is null or empty.
			/// </summary>
			public override void OnEnter(){
				Debug.Log( "<color=blue> -- StateQuestList -- </color>" );
			
				state_machine_.right_button_.ChangeButton( RightButton.ButtonType.BackButton );
				state_machine_.select_label_.SetActive( true );
				state_machine_.exchange_info_.HideUI();
				var area_data = state_machine_.map_data_.areaDatas.Find( item => {
					return item.areaId == state_machine_.area_id_;
				});
				var questList = area_data.questList;
				var break_q = state_machine_.break_quest_list_;
				questListRespons.breakQuestData breakQuest = (break_q != null && break_q.Count > 0) ? break_q[0] : null;
				state_machine_.quest_list_.Open(
					questList,
					breakQuest,
					(questListRespons.CurrentTypeData current, questListRespons.breakQuestData break_data, QuestCommon.QuestItem.QuestItemButtonType button) => {
						// A non-null break quest starts the quest flow; otherwise the exchange
						// panel is shown again and control returns to StateMain, which re-enables
						// area taps.
						if (break_data != null) {
							state_machine_.QuestStartEvent(current, break_data);
						}
						else {
							state_machine_.exchange_info_.ShowUI();
							state_machine_.SetState<StateMain>();
						}
					
					});
				
				base.OnEnter();
			}

			/// <summary>
			/// Clears the Back handler, resets the back button and Android back key, and hides the
			/// select label; StateMain rebinds the back key on entry.
			/// </summary>
			public override void OnExit(){
				state_machine_.right_button_.BackButtonEventHandller = null;
				state_machine_.right_button_.SetupBackButtonEvent();
				GameSystem.instance.android_backkey.Reset();
				state_machine_.select_label_.SetActive( false );
				base.OnExit();
			}
		}

		/// <summary>
		/// Stores the break quest, event, area and a map id of 0 in the save data object, then
		/// plays the episode's adventure first when episodeId is positive, or goes straight to
		/// Quest.
		/// </summary>
		void QuestStartEvent( WebClient.API.questListRespons.CurrentTypeData current_type_data , WebClient.API.questListRespons.breakQuestData break_data ) {

		    _QuestSaveDataObject.break_data_ = break_data;
		    _QuestSaveDataObject.event_id_ = event_id_;
		    _QuestSaveDataObject.area_id_ = area_id_;
			_QuestSaveDataObject.map_id_ = 0;

			// *** エピソードIDがあるならばアドベンチャーに移行 ***
			if (current_type_data.episodeId > 0) {
				PlayEventAdv( current_type_data.episodeId );
			}
			// ** なければアドベンチャーは挟まない
			else {
				GameSystem.instance.scene_manager.NextScene( SceneName.Quest  , null  );
			}
		}

		/// <summary>
		/// Looks up the episode's script in the master data, hands it to the adventure system
		/// through a static field with Quest as the next scene, and loads the Adventure scene.
		/// </summary>
		void PlayEventAdv( int episode_id ) {
			Debug.Log("PlayEventAdv: episode_id=" + episode_id);
			var master_advevent_data = GameSystem.instance.master_data_service.masterEpisodeEvent[episode_id];
			Adventure.AdventureData adventure_data = new Adventure.AdventureData();
			adventure_data.next_scene_name = SceneName.Quest;
			adventure_data.script_name = master_advevent_data.script;
			Adventure.AdventureSystem.adventure_data = adventure_data;
			GameSystem.instance.scene_manager.NextScene( SceneName.Adventure , null  );
		}
		

	}
	
}
