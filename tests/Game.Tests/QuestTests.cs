using System;
using System.Linq;
using UnityEngine;
using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>The quest select and the quest (exploration) scenes, through AppSceneManager as the home's quest button opens them,
	/// against the server stand-in.</summary>
	public class QuestTests
	{
		/// <summary>Boots to Title, takes the master data and the user as the title's game start and the home do, then opens the scene
		/// (before: what the player did before, as the server counts it: it answers the n-th request of a path).</summary>
		static void Open(GameBoot boot, SceneName scene, object param = null, Action before = null)
		{
			boot.TakeMasterData();
			boot.TakeResources();
			titleHomeRespons home = boot.TakeHome();
			UserParameter user = GameSystem.instance.user_parameter_;
			user.setAP(home.userData.ap, home.userData.apMax);
			user.partner_.characterId = home.userChara[0].characterId;
			user.partner_.costumeId = home.userChara[0].costumeId;
			if (before != null)
			{
				before();
			}
			boot.Open(scene, param);
		}

		/// <summary>Opens the quest on a stage of that type, as the quest select does (its save data, then the scene), until the state (it asks to touch the girl);
		/// walked: the answers of quests/next the stage has given before.</summary>
		static void StartQuest(GameBoot boot, int type, int stage_id, string state = "QuestStateBasic", int event_id = 0, int walked = 0)
		{
			questListRespons.breakQuestData break_data = new questListRespons.breakQuestData();
			break_data.type = type;
			break_data.stageId = stage_id;
			break_data.qstSet = 1;
			break_data.chance = new questListRespons.chanceData();
			break_data.eventData = new questListRespons.eventData();
			break_data.eventData.eventId = event_id;
			QuestSaveDataObject save = Resources.Load<QuestSaveDataObject>("Quest/QuestSaveData");
			save.break_data_ = break_data;
			save.epi_list_ = null;
			Open(boot, SceneName.Quest, null, () =>
			{
				for (int i = 0; i < walked; i++)
				{
					questNextRespons next = null;
					questNextAPI api = new questNextAPI();
					api.success_handler = r => next = r;
					api.Request(type, stage_id);
					Assert.True(boot.StepUntil(() => next != null));
				}
			});
			Assert.True(boot.StepUntil(() => InState(boot, kQuest, state)), string.Join("\n", boot.Errors));
		}

		/// <summary>Touches the girl when the quest asks for it.</summary>
		static void TouchTheGirl(GameBoot boot)
		{
			Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateBasic") && boot.Find(kQuest + "/_TapCollider") != null));
			EngineHost.Step();
			boot.Find(kQuest + "/_TapCollider").SendMessage("OnClick");
		}

		static string Text(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		const string kQuest = "QuestState";
		/// <summary>A label of the reward window, shown inside the common popup.</summary>
		static string RewardText(GameBoot boot, string path)
		{
			Transform window = (Transform)GameBoot.Value(boot.Find(kQuest).transform.Find("_RewordPopUp").GetComponent<Quest.QuestItemRewordPopup>(), "_Root");
			Transform label = window.Find(path);
			return label != null && label.gameObject.activeInHierarchy ? label.GetComponent<UILabel>().text : null;
		}

		/// <summary>Presses a button of the open common popup, once it takes input.</summary>
		static void PopupPress(GameBoot boot, CommonPopUpWindow.ButtonType button)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			Assert.True(boot.StepUntil(() => popup.IsOpen && GameSystem.instance.input_service.isInputEnable));
			((System.Collections.Generic.List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == button.ToString()).SendMessage("OnClick");
		}

		static void NoErrors(GameBoot boot)
		{
			Assert.True(boot.Errors.Count == 0, string.Join("\n", boot.Errors));
		}

		static bool InState(GameBoot boot, string root, string state)
		{
			GameObject go = boot.Find(root);
			return go != null && GameBoot.Get(go, state) != null;
		}

		/// <summary>The quest list comes from the server; the main chapter shows the current stage; start goes to the quest.</summary>
		[Fact]
		public void QuestSelection()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.QuestSelect);
				Assert.True(boot.StepUntil(() => InState(boot, "QuestSelectState", "QuestSelectStateChapter")), string.Join("\n", boot.Errors));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/quests/list");
				Assert.Equal("街の騒ぎ", boot.Find("QuestSelectState/_Window/_StageChapter/_MainRoot/_MainCenter").GetComponent<UILabel>().text);

				boot.Find("QuestSelectState/_Window/_StartButton").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Quest));
				Assert.Equal(2, Resources.Load<QuestSaveDataObject>("Quest/QuestSaveData").break_data_.stageId);
				Assert.True(boot.StepUntil(() => InState(boot, "QuestState", "QuestStateBasic")), string.Join("\n", boot.Errors));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/quests/next/1/2");
				Assert.Equal("女の子にタッチ！", boot.Find("QuestState/_TapWindow").GetComponent<UILabel>().text);
				NoErrors(boot);
			}
		}

		/// <summary>Touching the girl walks the turn the server gave (AP spent, EXP gained, one word on the way), the next touch
		/// shows the event of quests/next: here a choice.</summary>
		[Fact]
		public void ExplorationStep()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 1, 2);
				Assert.Equal(30, GameSystem.instance.user_parameter_.current_ap);
				TouchTheGirl(boot);
				Assert.Equal(24, GameSystem.instance.user_parameter_.current_ap);
				Assert.Equal(135, GameSystem.instance.user_parameter_.current_ex);
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateTalk")));
				TouchTheGirl(boot);
				Assert.Equal(18, GameSystem.instance.user_parameter_.current_ap);
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateChoice") && boot.Find(kQuest + "/_ChoiceWindow/_ChoiceWindow/_ButtonARoot/_ButtonA/_LabelA") != null), string.Join("\n", boot.Errors));
				Assert.True(boot.StepUntil(() => Text(boot, kQuest + "/_ChoiceWindow/_ChoiceWindow/_ButtonARoot/_ButtonA/_LabelA") == "図書館へ行こう"), string.Join("\n", boot.Errors));
				Assert.Equal("少し休もう", Text(boot, kQuest + "/_ChoiceWindow/_ChoiceWindow/_ButtonDRoot/_ButtonD/_LabelD"));
				NoErrors(boot);
			}
		}

		/// <summary>Picking a choice plays her reaction, sends the choice (quests/adv), shows what it gave and the loop goes on.</summary>
		[Fact]
		public void ChoiceEvent()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 1, 2);
				TouchTheGirl(boot);
				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => Text(boot, kQuest + "/_ChoiceWindow/_ChoiceWindow/_ButtonBRoot/_ButtonB/_LabelB") == "中庭を抜けよう"), string.Join("\n", boot.Errors));
				Assert.True(boot.StepUntil(() => boot.Find(kQuest + "/_ChoiceWindow/_ChoiceWindow/_ButtonBRoot/_ButtonB").GetComponent<UIButton>().isEnabled));
				boot.Find(kQuest + "/_ChoiceWindow/_ChoiceWindow/_ButtonBRoot/_ButtonB").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Text(boot, kQuest + "/_MessagePlayer/body_/scale_anime_/label_message_") == "中庭なら近道だ。"), string.Join("\n", boot.Errors));
				Assert.True(boot.StepUntil(() => GameSystem.instance.common_popup_window.IsOpen), string.Join("\n", boot.Errors));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/quests/adv/1/1/1");
				Assert.True(boot.StepUntil(() => RewardText(boot, "item_get/name") == "絆のお守り"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateBasic") && boot.Server.Requests.Count(r => r.Path == "api/quests/next/1/2") == 2), string.Join("\n", boot.Errors));
				NoErrors(boot);
			}
		}

		/// <summary>Stroking her head (holding the touch on the partner) for the stroke time ends the stroke event: her thanks, the greeting
		/// (quests/greeting) and its bond reward, then the loop goes on.</summary>
		[Fact]
		public void StrokeEvent()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 1, 1);
				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => Text(boot, kQuest + "/StrokeTapWindow") == "パートナーの頭を[FF83AF]なでなで[-]しよう！"), string.Join("\n", boot.Errors));
				// holding the touch on her head strokes it: three seconds of game time or more (a frame steps the clock by 1/60 s or more)
				Player.Program.Press(kQuest + "/_QuestCharaModelLoder/_UserPartnerPivot");
				for (int i = 0; i < 60 * 3; i++)
				{
					EngineHost.Step();
				}
				Player.Program.Release();
				Assert.True(boot.StepUntil(() => RewardText(boot, "kizuna_get/kizuna") == "絆 + 5"), string.Join("\n", boot.Errors));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/quests/greeting/1/1");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateBasic") && boot.Server.Requests.Count(r => r.Path == "api/quests/next/1/1") == 2), string.Join("\n", boot.Errors));
				NoErrors(boot);
			}
		}

		/// <summary>The home button in the stroke: it asks to go home, her head no longer taking the stroke; cancel gives the stroke back.</summary>
		[Fact]
		public void StrokeHomeButton()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 1, 1);
				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => boot.Find(kQuest + "/StrokeTapWindow") != null && boot.Find(kQuest + "/_HomeButton") != null), string.Join("\n", boot.Errors));
				BoxCollider head = boot.Find(kQuest + "/_QuestCharaModelLoder/_UserPartnerPivot").GetComponentsInChildren<BoxCollider>().Single(c => c.name == "Head");
				boot.Find(kQuest + "/_HomeButton").SendMessage("OnClick");
				CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
				Assert.True(boot.StepUntil(() => popup.IsOpen), string.Join("\n", boot.Errors));
				Assert.Equal("ホーム画面に戻りますか？", ((System.Collections.Generic.List<UILabel>)GameBoot.Value(popup, "_TextList"))[1].text);
				Assert.False(head.enabled);
				PopupPress(boot, CommonPopUpWindow.ButtonType.Cancel);
				Assert.True(boot.StepUntil(() => head.enabled));
				NoErrors(boot);
			}
		}

		/// <summary>A chance zone found shows its message, its timer and the AP it costs; plunging in sends quests/chanceZone
		/// and the loop goes on.</summary>
		[Fact]
		public void ChanceZone()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 1, 3);
				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => boot.Find(kQuest + "/_Center") != null && InState(boot, kQuest, "QuestStateChanceZone")), string.Join("\n", boot.Errors));
				Assert.Equal("突入する", Text(boot, kQuest + "/_Center/_MessageLabel"));
				Assert.Equal("必要Ap 10", Text(boot, kQuest + "/_Center/_NeedLabel"));
				Assert.Equal("チャンスゾーンを発見！", Text(boot, kQuest + "/_ChanceZoneMessage/_Label"));
				Assert.NotNull(boot.Find(kQuest + "/_NextTimer"));
				boot.Find(kQuest + "/_Center").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Any(r => r.Path == "api/quests/chanceZone/1")));
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateBasic") && boot.Server.Requests.Count(r => r.Path == "api/quests/next/1/3") == 2), string.Join("\n", boot.Errors));
				NoErrors(boot);
			}
		}

		/// <summary>A friend met on the way greets, gives her reward and shows her strength; a friend request sends
		/// friend/request; going back to the quest skips her (quests/cancelFriendNext).</summary>
		[Fact]
		public void FriendEncounter()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 1, 4);
				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => Text(boot, kQuest + "/_FriendMessage/_Text") == "一緒にクエストに行きましょう!"), string.Join("\n", boot.Errors));
				Assert.True(boot.StepUntil(() => boot.Find(kQuest + "/_FriendMessage/_Button").GetComponent<UIButton>().onClick.Count == 1));
				boot.Find(kQuest + "/_FriendMessage/_Button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => RewardText(boot, "item_get/name") == "絆のお守り"), string.Join("\n", boot.Errors));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => boot.Find(kQuest + "/_FriendParameter") != null && !GameSystem.instance.common_popup_window.IsOpen), string.Join("\n", boot.Errors));
				Assert.Equal("アオイ", Text(boot, kQuest + "/_FriendParameter/_UserNameLabel"));
				Assert.Equal("フレンド申請", Text(boot, kQuest + "/_Center/_CenterLabel"));

				boot.Find(kQuest + "/_Center").SendMessage("OnClick");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Any(r => r.Path == "api/friend/request/5")));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateBasic") && boot.Server.Requests.Count(r => r.Path == "api/quests/next/1/4") == 2), string.Join("\n", boot.Errors));

				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => boot.Find(kQuest + "/_FriendMessage/_Button") != null && boot.Find(kQuest + "/_FriendMessage/_Button").GetComponent<UIButton>().onClick.Count == 1), string.Join("\n", boot.Errors));
				boot.Find(kQuest + "/_FriendMessage/_Button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => RewardText(boot, "item_get/name") == "絆のお守り"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => boot.Find(kQuest + "/_Right") != null && !GameSystem.instance.common_popup_window.IsOpen));
				Assert.Equal("クエストに戻る", Text(boot, kQuest + "/_Right/_CenterLabel"));
				boot.Find(kQuest + "/_Right").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Any(r => r.Path == "api/quests/cancelFriendNext/1/4") && InState(boot, kQuest, "QuestStateBasic")), string.Join("\n", boot.Errors));
				NoErrors(boot);
			}
		}

		/// <summary>Out of AP after stage 2's boss (its 6th answer), going on opens the AP recovery window (item/list: the drinks she has);
		/// using one (item/1) restores the AP and the quest goes on to its clear.</summary>
		[Fact]
		public void ApShortage()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 1, 2, walked: 5);
				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateShortAp") && boot.Find(kQuest + "/_Center") != null), string.Join("\n", boot.Errors));
				Assert.Equal("探索に戻る", Text(boot, kQuest + "/_Center/_MessageLabel"));
				Assert.Equal("必要Ap 6", Text(boot, kQuest + "/_Center/_NeedLabel"));
				Assert.Equal(3, GameSystem.instance.user_parameter_.current_ap);
				boot.Find(kQuest + "/_Center").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.common_popup_window.IsOpen), string.Join("\n", boot.Errors));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/item/list");
				ConsumWindow window = (ConsumWindow)GameBoot.Value(GameSystem.instance.item_consum_window, "_ApWindow");
				Assert.Equal("スタミナドリンクを使いますか？（5個所持）", ((UILabel)GameBoot.Value(window, "_HaveLabel")).text);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Any(r => r.Path == "api/item/1")));
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateStageClear") && boot.Server.Requests.Count(r => r.Path == "api/quests/next/1/2") == 7), string.Join("\n", boot.Errors));
				Assert.Equal(53, GameSystem.instance.user_parameter_.current_ap);
				NoErrors(boot);
			}
		}

		/// <summary>The boss that stage 2 meets after its clear and the next start (its 5th answer) shows her team against the boss;
		/// fighting it asks for the battle log (battles/quest with the battle and the deck) and goes to the Battle scene with it, to come back to the quest.</summary>
		[Fact]
		public void BossBattle()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 1, 2, walked: 4);
				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateBoss") && boot.Find(kQuest + "/_Center") != null), string.Join("\n", boot.Errors));
				Assert.Equal("ボスと戦う", Text(boot, kQuest + "/_Center/_MessageLabel"));
				boot.Find(kQuest + "/_Center").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Battle), string.Join("\n", boot.Errors));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/battles/quest/201/0");
				Assert.Equal(3, GameSystem.instance.user_parameter_.current_ap);
				NoErrors(boot);
			}
		}

		/// <summary>The same boss met again after the turn moved on (stage 5) walks on.</summary>
		[Fact]
		public void BossMetAgainWalksOn()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 1, 5);
				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Any(r => r.Path == "api/quests/next/1/5") && InState(boot, kQuest, "QuestStateBasic")), string.Join("\n", boot.Errors));
				NoErrors(boot);
			}
		}

		/// <summary>A stage cleared shows the clear, then its rewards one after the other; the next button goes back to the
		/// quest select on the stage's tab (no story waits).</summary>
		[Fact]
		public void StageClear()
		{
			using (GameBoot boot = new GameBoot())
			{
				QuestSaveDataObject save = Resources.Load<QuestSaveDataObject>("Quest/QuestSaveData");
				StartQuest(boot, 1, 7, "QuestStateStageClear");
				Assert.True(boot.StepUntil(() => RewardText(boot, "item_get/name") == "スタミナドリンク"), string.Join("\n", boot.Errors));
				Assert.Equal("x2", RewardText(boot, "item_get/count"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => RewardText(boot, "item_get/name") == "上級覚醒の結晶"), string.Join("\n", boot.Errors));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => !GameSystem.instance.common_popup_window.IsOpen && boot.Find(kQuest + "/_Center").GetComponent<UIButton>().onClick.Count == 1));
				Assert.Equal("次のステージへ", Text(boot, kQuest + "/_Center/_CenterLabel"));
				boot.Find(kQuest + "/_Center").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.QuestSelect), string.Join("\n", boot.Errors));
				Assert.Equal(1, GameSystem.instance.scene_manager.GetParameter<object>());
				NoErrors(boot);
			}
		}

		/// <summary>A raid boss met on a raid quest shows its attacks with the BP each costs; a full attack asks for the
		/// event battle (battles/eventDuel with the event, the raid, the attack and the deck) and goes to the Battle scene.</summary>
		[Fact]
		public void RaidBoss()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 4, 8, "QuestStateBasic", 4);
				TouchTheGirl(boot);
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateRaidBoss") && boot.Find(kQuest + "/full_attack_button") != null), string.Join("\n", boot.Errors));
				Assert.Equal("全力", Text(boot, kQuest + "/full_attack_button/_MessageLabel"));
				Assert.Equal("必要BP2", Text(boot, kQuest + "/full_attack_button/_NeedLabel"));
				Assert.Equal("必要BP3", Text(boot, kQuest + "/super_attack_button/_NeedLabel"));
				Assert.True(boot.StepUntil(() => GameBoot.Value(GameBoot.Get(boot.Find(kQuest), "QuestStateRaidBoss"), "is_compleate").Equals(true)), string.Join("\n", boot.Errors));
				boot.Find(kQuest + "/full_attack_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Battle), string.Join("\n", boot.Errors));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/battles/eventDuel/4/801/1/0");
				NoErrors(boot);
			}
		}

		/// <summary>The raid lost in a challenge (the raid's 3rd answer, event 23): its popup asks to challenge again; not to
		/// sends battles/cancel and goes on with the quest, to challenge asks for the event battle.</summary>
		[Theory]
		[InlineData("not_challenge_button_", "api/battles/cancel/802", SceneName.Quest)]
		[InlineData("challenge_button_", "api/battles/eventDuel/4/802/0/0", SceneName.Battle)]
		public void RaidChallengeLost(string button, string request, SceneName next)
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 4, 8, "QuestStateRaidBoss", 4, walked: 2);
				Assert.True(boot.StepUntil(() => boot.Find(kQuest + "/challenge_popup/root_/" + button) != null
					&& GameBoot.Value(GameBoot.Get(boot.Find(kQuest), "QuestStateRaidBoss"), "is_compleate").Equals(true)), string.Join("\n", boot.Errors));
				Assert.Equal("キラストーン1個を使って\n再度挑戦しますか？", Text(boot, kQuest + "/challenge_popup/root_/battle_info_/_Tips"));
				boot.Find(kQuest + "/challenge_popup/root_/" + button).SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Any(r => r.Path == request)), string.Join("\n", boot.Errors));
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == next && boot.Server.Requests.Count(r => r.Path == "api/quests/next/4/8") == (next == SceneName.Quest ? 4 : 3)), string.Join("\n", boot.Errors));
				NoErrors(boot);
			}
		}

		/// <summary>The stage list: the main chapter's select button lists the chapters, a chapter its open stages; a stage that is
		/// not the one in progress starts from its own first set.</summary>
		[Fact]
		public void QuestSelectionFromTheStageList()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.QuestSelect);
				Assert.True(boot.StepUntil(() => InState(boot, "QuestSelectState", "QuestSelectStateChapter")), string.Join("\n", boot.Errors));
				boot.Find("QuestSelectState/_Window/_SelectButton").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => InState(boot, "QuestSelectState", "QuestSelectStateChapterList")), string.Join("\n", boot.Errors));
				QuestSelect.QuestSelectStageItem[] chapters = boot.Find("QuestSelectState/_Chapter").GetComponentsInChildren<QuestSelect.QuestSelectStageItem>();
				Assert.Single(chapters);
				chapters[0].SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => InState(boot, "QuestSelectState", "QuestSelectStateStageList")), string.Join("\n", boot.Errors));
				QuestSelect.QuestSelectStageItem[] stages = boot.Find("QuestSelectState/_Chapter").GetComponentsInChildren<QuestSelect.QuestSelectStageItem>();
				Assert.Equal(2, stages.Length);
				Assert.Equal("学園の朝", ((UILabel)GameBoot.Value(stages[0].GetStageItem, "_StageNameLabel")).text);
				stages[0].SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Quest), string.Join("\n", boot.Errors));
				questListRespons.breakQuestData started = Resources.Load<QuestSaveDataObject>("Quest/QuestSaveData").break_data_;
				Assert.Equal(1, started.stageId);
				Assert.Equal(1, started.qstSet);
				Assert.Equal(0, started.turn);
				NoErrors(boot);
			}
		}

		/// <summary>The error window, no special code: a quest whose next step the server cannot give (here no data for it)
		/// shows the error and goes home.</summary>
		[Fact]
		public void NextStepFailureGoesHome()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartQuest(boot, 2, 1, "QuestStateAPILoad");
				Assert.True(boot.StepUntil(() => GameSystem.instance.common_popup_window.IsOpen && GameSystem.instance.input_service.isInputEnable));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/quests/next/2/1");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.HomeMenu));
			}
		}

		/// <summary>The raid tab: its chapter shows the raid quest in progress; start goes to it as a raid quest of its event.</summary>
		[Fact]
		public void QuestSelectionOfTheRaid()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.QuestSelect);
				Assert.True(boot.StepUntil(() => InState(boot, "QuestSelectState", "QuestSelectStateChapter")), string.Join("\n", boot.Errors));
				Assert.Equal("イベント", Text(boot, "QuestSelectState/_TabCtr/grid_/Tab4/_Label"));
				boot.Find("QuestSelectState/_TabCtr/grid_/Tab4").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => InState(boot, "QuestSelectState", "QuestSelectStateRaidChapter")), string.Join("\n", boot.Errors));
				Assert.Equal("紅蓮の襲来", Text(boot, "QuestSelectState/_Window/_StageChapter/_EventRoot/_EventCenter"));
				boot.Find("QuestSelectState/_Window/_StartButton").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Quest), string.Join("\n", boot.Errors));
				questListRespons.breakQuestData started = Resources.Load<QuestSaveDataObject>("Quest/QuestSaveData").break_data_;
				Assert.Equal(4, started.type);
				Assert.Equal(8, started.stageId);
				Assert.Equal(4, started.eventData.eventId);
				NoErrors(boot);
			}
		}

		/// <summary>The daily, tower and chest tabs: each lists its quest (the main tab's labels hidden); the main tab opens again
		/// after it; start goes to the quest of that type (quests/next of its stage).</summary>
		[Theory]
		[InlineData(1, "QuestSelectStateDailyChapter", "_DailyRoot/_DailyCenter", "朝の鍛錬", 2, 9)]
		[InlineData(2, "QuestSelectStateTowerChapter", "_EventRoot/_EventCenter", "試練の塔 1階", 5, 10)]
		[InlineData(3, "QuestSelectStateTreasureChestChapter", "_EventRoot/_EventCenter", "宝物庫の扉", 3, 11)]
		public void QuestSelectionOfEachTab(int tab, string state, string label, string text, int type, int stage_id)
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.QuestSelect);
				Assert.True(boot.StepUntil(() => InState(boot, "QuestSelectState", "QuestSelectStateChapter")), string.Join("\n", boot.Errors));
				boot.Find("QuestSelectState/_TabCtr/grid_/Tab" + tab).SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => InState(boot, "QuestSelectState", state)), string.Join("\n", boot.Errors));
				Assert.Equal(text, Text(boot, "QuestSelectState/_Window/_StageChapter/" + label));
				Assert.Null(boot.Find("QuestSelectState/_Window/_StageChapter/_MainRoot"));
				boot.Find("QuestSelectState/_TabCtr/grid_/Tab0").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find("QuestSelectState/_Window/_StageChapter/_MainRoot") != null));
				boot.Find("QuestSelectState/_TabCtr/grid_/Tab" + tab).SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => InState(boot, "QuestSelectState", state)));
				boot.Find("QuestSelectState/_Window/_StartButton").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => InState(boot, "QuestState", "QuestStateBasic")), string.Join("\n", boot.Errors));
				questListRespons.breakQuestData started = Resources.Load<QuestSaveDataObject>("Quest/QuestSaveData").break_data_;
				Assert.Equal(type, started.type);
				Assert.Equal(stage_id, started.stageId);
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/quests/next/" + type + "/" + stage_id);
				NoErrors(boot);
			}
		}

		/// <summary>An area's quest: the area's list shows its quest's title row (no start button of its own), which opens the body
		/// row; the body's start runs the area's quest (quests/next with the map and the area).</summary>
		[Fact]
		public void TreasureMapAreaQuest()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TreasureChest, new TreasureChest.SceneParameter(1));
				Assert.True(boot.StepUntil(() => InState(boot, "TreasureChestStateMachine", "StateMain") && GameSystem.instance.input_service.isInputEnable), string.Join("\n", boot.Errors));
				boot.Find("TreasureChestStateMachine/area_pool_").GetComponentsInChildren<TreasureChest.AreaIcon>()[1].transform.Find("button_").SendMessage("OnClick");
				const string kGrid = "TreasureChestStateMachine/quest_list_/scroll_view_/_Grid";
				Assert.True(boot.StepUntil(() => boot.Find(kGrid) != null && boot.Find(kGrid).GetComponentsInChildren<QuestCommon.QuestItemOther>().Length == 1), string.Join("\n", boot.Errors));
				QuestCommon.QuestItemOther title = boot.Find(kGrid).GetComponentInChildren<QuestCommon.QuestItemOther>();
				Assert.Empty(title.GetComponentsInChildren<UIButton>().Where(b => b.name == "_StartButton"));
				title.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find(kGrid).GetComponentsInChildren<QuestCommon.QuestItemOther>().Length == 2));
				QuestCommon.QuestItemOther body = boot.Find(kGrid).GetComponentsInChildren<QuestCommon.QuestItemOther>()[1];
				Assert.True(boot.StepUntil(() => !body.is_moving));
				body.transform.Find("_BodyRoot/_StartButton").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => InState(boot, kQuest, "QuestStateBasic")), string.Join("\n", boot.Errors));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/quests/next/13/13/0/2");
				NoErrors(boot);
			}
		}

		/// <summary>From the map, and the way in: the map's ranking button opens the event ranking (event/1/reward) on the
		/// background of its quest's set; its back visits the map again, which now holds a box: the box screen opens with it (the stones
		/// it needs, users/detail for those she holds).</summary>
		[Fact]
		public void TreasureMapRankingAndTheBoxOfItsSecondVisit()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.TreasureChest, new TreasureChest.SceneParameter(1));
				Assert.True(boot.StepUntil(() => InState(boot, "TreasureChestStateMachine", "StateMain") && GameSystem.instance.input_service.isInputEnable), string.Join("\n", boot.Errors));
				boot.Find("TreasureChestStateMachine/right_button_/_RewardButton").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Ranking2), string.Join("\n", boot.Errors));
				Assert.Equal("bg_school", GameSystem.instance.scene_manager.GetParameter<RankingParam>().bgName);
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Any(r => r.Path == "api/event/1/reward") && boot.Find("RankingStateMachine/rankingTop/backButton") != null && GameSystem.instance.input_service.isInputEnable));
				boot.Find("RankingStateMachine/rankingTop/backButton").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => InState(boot, "TreasureChestOpenStateMachine", "StateTreasureChestSelect")), string.Join("\n", boot.Errors));
				TreasureChestOpen.SceneParameter box = GameSystem.instance.scene_manager.GetParameter<TreasureChestOpen.SceneParameter>();
				Assert.Equal("box1", box.treasure_box_.hashCode);
				Assert.Equal(5, box.treasure_box_.needKirastoneCount);
				Assert.Equal(1, box.event_id_);
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/users/detail");
				NoErrors(boot);
			}
		}
	}
}
