/*
 * Builds the quest-selection info window from one server breakQuestData entry. SetBreakData first
 * decides over-drive ("chance") mode from chance.play. It looks up stage and set master data, then
 * fills the banner, chapter labels by quest type, AP cost, boss pool, progress, timers, buttons
 * and treasure chest, and finally activates the window. Textures are read from
 * QuestSelectTextureLoader's cache, so they need to be loaded beforehand or the widgets get null.
 */
using UnityEngine;

namespace QuestSelect {
	/// <summary>
	/// クエスト選択内情報ウインドウ
	/// </summary>
	public class QuestSelectWindow : MonoBehaviour {
		public QuestSelectStageChapter _StageChapter;
		public QuestSelectBoss _RemBossToPool;

		[SerializeField]
		QuestSelectProgress _SelectProgress;
		[SerializeField]
		QuestSelectTimerLabel _ChanceTimer;

		public UIButton _SelectButton;
		public UIButton _StartButton;

		[SerializeField]
		UISprite _ReStartSprite;

		//イベントのみボタン
		public UIButton _RankAndRewordButton;
		public UIButton _RaidHelpButton;

		[SerializeField]
		UILabel _RoundText;

		[SerializeField]
		QuestSelectTimerLabel _RaidTimer;

		public UIButton _TeamEditButton;

		//0:通常、1:レイド(ギルド)、2:帯マラソン(マルチ)
		public int _PartyType = 0;//server_param

		//参加できるかできないか
		//1参加出きる 0参加できない
		public int _isEntry = 0;

		/// <summary>
		/// データから情報をセット
		/// </summary>
		/// <param name="break_data"></param>
		public void SetBreakData(WebClient.API.questListRespons.breakQuestData break_data, QuestSelectTextureLoader texture_loader, RealTimeTimer real_time_timer) {
			// In chance mode the chance stage id is used instead of the normal one.
			bool is_chance = break_data.chance.play != 0;

			var stage_data = GameSystem.instance.master_data_service.masterQuestStages.FindStage(
				is_chance ? break_data.chance.stageId : break_data.stageId);
			var set_data = GameSystem.instance.master_data_service.masterQuestSets.FindSetData(stage_data.questSetId);

			//バナー取得
			_StageChapter.SetBanner(texture_loader.GetTexture(set_data.banner),
				new Vector2(800.0f, 206.0f));

			// Types handled: 1 main, 3 treasure, 4 raid, 5 tower. Any other type leaves the
			// chapter labels as they were.
			if(break_data.type == 1) {
				if(!is_chance) {
					// Example: section 2, subtitle "Foo", section number 5 gives "第2章,Foo,ステージ05";
					// a comma inside the subtitle would shift the three parts.
					_StageChapter.SettingChapterInMain(string.Format("第{0}章,{1},ステージ{2:00}", stage_data.questSectionId, stage_data.subtitle, stage_data.questSectionNo));
				} else {
					_StageChapter.SettingChapterInMainOverDrive(stage_data.subtitle);
				}
			} else if(break_data.type == 3) {
				if(!is_chance) {
					string text = stage_data.subtitle;
					if(string.IsNullOrEmpty(text)) {
						text = "宝箱";
					}

					// Wrapping in commas gives empty top and bottom parts, so only the center
					// label shows the text.
					string color_text = string.Format(",{0},", text);
					_StageChapter.SettingChapterInEventTresure(color_text, UnityEngine.Color.black);
				} else {
					string text = stage_data.subtitle;
					if(string.IsNullOrEmpty(text)) {
						text = "オーバードライブエリア突入中！";
					}

					string color_text = string.Format(",{0},", text);
					// In chance mode types 3 to 5 all use the daily layout with a fallback
					// subtitle.
					_StageChapter.SettingChapterInDaily(color_text, UnityEngine.Color.black);
				}
			} else if(break_data.type == 4) {//レイド
				if(!is_chance) {
					var text = stage_data.subtitle;
					if(string.IsNullOrEmpty(text)) {
						text = "レイドイベント";
					}

					var color_text = string.Format(",{0},", text);
					_StageChapter.SettingChapterInEvent(color_text, UnityEngine.Color.black);
				} else {
					string text = stage_data.subtitle;
					if(string.IsNullOrEmpty(text)) {
						text = "オーバードライブエリア突入中！";
					}

					string color_text = string.Format(",{0},", text);
					_StageChapter.SettingChapterInDaily(color_text, UnityEngine.Color.black);
				}
			} else if(break_data.type == 5) {//タワー
				if(!is_chance) {
					var text = stage_data.subtitle;
					if(string.IsNullOrEmpty(text)) {
						text = "タワーイベント";
					}

					var color_text = string.Format(",{0},", text);
					_StageChapter.SettingChapterInEvent(color_text, UnityEngine.Color.black);
				} else {
					string text = stage_data.subtitle;
					if(string.IsNullOrEmpty(text)) {
						text = "オーバードライブエリア突入中！";
					}

					string color_text = string.Format(",{0},", text);
					_StageChapter.SettingChapterInDaily(color_text, UnityEngine.Color.black);
				}
			}
			
			// In chance mode AP is scaled by a percent rate: apCost 10 with rank 1 and rate 150
			// gives CeilToInt(10 × 1.5) = 15; a rank other than 1 or 2 leaves the rate at 0,
			// giving AP 0.
			int ap = set_data.apCost;
			if(is_chance) {
				var chance = GameSystem.instance.master_data_service.masterQuestState.FindQuestState(break_data.eventData.eventId, break_data.type);
				int rate = 0;
				if(break_data.chance.runk == 1)
					rate = chance.rate;
				if(break_data.chance.runk == 2)
					rate = chance.higeRate;
				ap = UnityEngine.Mathf.CeilToInt((float)ap * ((float)rate / 100.0f));
			}

			_StageChapter.SettingAP(ap);

			_RemBossToPool.Set(stage_data.setCnt);
			// Crush is applied only outside chance mode; chance mode sets the pool and progress
			// from the chance turn instead.
			if(!is_chance) {
				_RemBossToPool.Crush(break_data.qstSet - 1);
				_SelectProgress.Move(break_data.turn, set_data.turnCnt);
			} else {
				_SelectProgress.Move(break_data.chance.turn, set_data.turnCnt);
			}
			//チャンスならタイマー表示
			_ChanceTimer.gameObject.SetActive(is_chance);
			if(is_chance) {
				_ChanceTimer.SetTimer(real_time_timer, break_data.chance.time);
			}

			// Outside chance mode the restart sprite depends on IsBreak(); in chance mode it shows
			// once chance.turn is above 0.
			bool is_restart = !is_chance ? break_data.IsBreak() : break_data.chance.turn > 0;
			_ReStartSprite.spriteName = is_restart ? "quest_button_restart" : "quest_button_start";
			// The select button shows only for types 1 and 2 outside chance mode.
			_SelectButton.gameObject.SetActive(
				(break_data.type == 1 || break_data.type == 2) && !is_chance
				);

			//イベントのみセット
			bool is_raid = (break_data.type == 4);
			// Raid help shows only for type 4 with raidSupport above 0.
			_RaidHelpButton.gameObject.SetActive(is_raid && break_data.eventData.raidSupport > 0);

			//レイドドロップ関連
			bool set_raid_drop = (is_raid && break_data.eventData.raidEscapeTime > 0);
			_RaidTimer.gameObject.SetActive(set_raid_drop);
			if(set_raid_drop) {
				_RaidTimer.SetTimer(real_time_timer, break_data.eventData.raidEscapeTime);
			}

			//タワー周回数関連
			bool set_tower_round = break_data.type == 5;
			_RoundText.gameObject.SetActive(set_tower_round);
			if(set_tower_round) {
				// Example: round 3 shows "周回数" and "3周" on two lines.
				_RoundText.text = string.Format("周回数\n{0}周", break_data.round);
			}

			//ランキングと報酬ボタン (ドロップ･レイド･タワー)
			_RankAndRewordButton.gameObject.SetActive( _getActiveRankingAndRewardButtonEnable( break_data.type ) );

			//パーティーとユーザー編成タイプを取ってくる
			_isEntry = break_data.eventData.isEntry;
			//参加できない場合は以下の処理を取らずにチームボタン消しちゃってる
			if(_isEntry == 1){
				//チーム編集ボタン (レイド)
				_TeamEditButton.gameObject.SetActive( _getActiveTeamEditButtonEnable( break_data.type ) );
				_PartyType = break_data.eventData.partyType; //パーティータイプ 0通常 1レイド 2タワー
			} else _TeamEditButton.gameObject.SetActive( false );
		

			//宝箱
            bool is_active_treasure_chest = break_data.type == 3 && !is_chance;
            if( is_active_treasure_chest ) {
                var after_id = break_data.eventData.afterUpgrade;
                if(after_id <= 0) { after_id = 1; }
                MasterEventUpRewardData after_data = GameSystem.instance.master_data_service.masterEventUpRewards[after_id];

                if(after_data == null) {
                    after_data = GameSystem.instance.master_data_service.masterEventUpRewards[1];
                }

                _StageChapter.SetTreasureChest(texture_loader.GetTexture(after_data.image));
            }

			// Called on every path, so the chest is hidden for every case except non-chance type
			// 3.
			_StageChapter.EnableTreasure(is_active_treasure_chest);

			gameObject.SetActive(true);
		}
	
		/// <summary>
		/// ランキングと報酬ボタンの有効無効を取ってくるよ
		/// </summary>
		/// <returns></returns>
		bool _getActiveRankingAndRewardButtonEnable( int in_type ) {
			// Returns true for types 3, 4 and 5.
			return in_type == 3 || in_type == 4 || in_type == 5;
		}
		
		/// <summary>
		/// チームエディットメニューボタンの有効無効を取ってくるよ
		/// </summary>
		/// <returns></returns>
		bool _getActiveTeamEditButtonEnable( int in_type ) {
			return in_type == 4;
		}
	}
}
