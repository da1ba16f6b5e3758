using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The battle-log player: a caller fetches a battle log from the server stand-in and goes to the Battle scene with the
	/// BattleSceneParameter it builds; the scene replays the log with the battle Lua, shows each reward and the level-up, and
	/// goes back to the caller.
	/// </summary>
	public class BattleTests
	{
		const string kUI = "BattleScene/system_/ui_";

		/// <summary>The quest's boss battle (QuestState's BattleSuccessHandller): battles/quest, the replay to its result,
		/// Next, the two rewards' OK, the level-up's OK, then back to Quest.</summary>
		[Fact]
		public void QuestBossBattleReplaysToItsRewardsAndGoesBack()
		{
			using (GameBoot boot = new GameBoot())
			{
				Prepare(boot);
				Battle.BattleSystem system = StartQuestBattle(boot);
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/battles/quest/1/0");

				// the replay plays the six logs to the result: the boss party's armor is down to what the log leaves it
				Assert.True(boot.StepUntil(() => boot.Find(kUI + "/next_") != null && boot.Find(kUI + "/replay_") != null), string.Join("\n", boot.Errors));
				Assert.Equal(new[] { 0, 410 }, system.parties[1].characters.Select(c => c.armor));
				Assert.Equal(1050, system.parties[0].characters[0].armor);
				Assert.Empty(boot.Errors);

				// Next: each reward in the item window, its OK the next
				boot.Find(kUI + "/next_").SendMessage("OnClick");
				GetItemWindow window = system.ui.get_item_window;
				Assert.True(boot.StepUntil(() => window.state == GetItemWindow.State.kOpen));
				Assert.Equal("スタミナドリンク", window.transform.Find("name_").GetComponent<UILabel>().text);
				window.transform.Find("ok_").gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => window.state == GetItemWindow.State.kOpen && window.transform.Find("name_").GetComponent<UILabel>().text == "覚醒の結晶"));
				window.transform.Find("ok_").gameObject.SendMessage("OnClick");

				// the level-up (5 to 6), its OK back to the quest
				PopupOK(boot, "");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Quest));
				Assert.Equal(6, GameSystem.instance.user_parameter_.user_data_.userLevel);
			}
		}

		/// <summary>Skip and Replay: Skip in the replay goes to the result at once with the log's end; Replay plays the log again
		/// from the battle's start (without asking the server again), and Skip skips it again.</summary>
		[Fact]
		public void SkipGoesToTheResultAndReplayPlaysTheLogAgain()
		{
			using (GameBoot boot = new GameBoot())
			{
				Prepare(boot);
				Battle.BattleSystem system = StartQuestBattle(boot);
				Assert.True(boot.StepUntil(() => boot.Find(kUI + "/skip_") != null && system.parties != null && system.parties[1].characters[1].armor == 900));
				Battle.Character boss = system.parties[1].characters[1];
				boot.Find(kUI + "/skip_").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find(kUI + "/replay_") != null));
				Assert.Null(boot.Find(kUI + "/skip_"));
				Assert.Equal(new[] { 0, 410 }, system.parties[1].characters.Select(c => c.armor));

				boot.Find(kUI + "/replay_").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find(kUI + "/skip_") != null));
				Assert.Null(boot.Find(kUI + "/replay_"));
				Assert.Equal(new[] { 900, 800 }, system.parties[1].characters.Select(c => c.armor));
				Assert.True(boot.StepUntil(() => boss.armor == 500));
				boot.Find(kUI + "/skip_").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find(kUI + "/replay_") != null));
				Assert.Equal(new[] { 0, 410 }, system.parties[1].characters.Select(c => c.armor));
				Assert.Single(boot.Server.Requests, r => r.Path.StartsWith("api/battles/"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The tutorial's first battle (the tutorial sequence's TutorialBattle with 0): its bundled log with the hero named
		/// after the player, no server call; the tutorial's popups stop the replay until their OK; no Skip or Replay, Next after
		/// the result's popup; then HomeMenu.</summary>
		[Fact]
		public void TutorialBattleReplaysItsBundledLogWithThePlayersHero()
		{
			using (GameBoot boot = new GameBoot())
			{
				Prepare(boot);
				GameSystem.instance.user_parameter_.user_data_.userName = "ハルト";
				GameSystem.instance.scene_manager.NextScene(SceneName.TutorialBattle, null, 0);
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Battle && boot.Find("BattleScene/system_") != null));
				Battle.BattleSystem system = boot.Find("BattleScene/system_").GetComponent<Battle.BattleSystem>();
				Assert.Equal("ハルト", system.server_response.parties[0].characters[0].name);
				Assert.Equal(0, system.server_response.tutorial);

				// the confront, the first log (two), the second log and the result: each popup's OK lets the replay go on
				foreach (string title in new[] { "パーティ", "攻撃", "射程", "防御", "勝利" })
				{
					PopupOK(boot, title);
					Assert.Null(boot.Find(kUI + "/skip_"));
				}
				Assert.True(boot.StepUntil(() => boot.Find(kUI + "/next_") != null));
				Assert.Null(boot.Find(kUI + "/replay_"));
				Assert.Equal(0, system.parties[1].armor);
				boot.Find(kUI + "/next_").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.HomeMenu));
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/battles/"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>A battle that opens an episode (the log's episode) plays the episode's story after the rewards, the story then
		/// going back where the battle would have: a duel (DuelPlayerSelect's battles/duel) skipped, its one reward's OK.</summary>
		[Fact]
		public void BattleThatOpensAnEpisodePlaysItsStoryAfterTheRewards()
		{
			using (GameBoot boot = new GameBoot())
			{
				Prepare(boot);
				battleDuelResponse response = null;
				battleDuelAPI api = new battleDuelAPI();
				api.success_handler = r => response = r;
				api.Request("2", "1");
				Assert.True(boot.StepUntil(() => response != null));
				response.serverResponse.episode = new[] { 1 };
				GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null, new BattleSceneParameter(response.serverResponse, SceneName.DuelTop));

				Assert.True(boot.StepUntil(() => boot.Find(kUI + "/skip_") != null));
				boot.Find(kUI + "/skip_").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find(kUI + "/next_") != null));
				boot.Find(kUI + "/next_").SendMessage("OnClick");
				GetItemWindow window = boot.Find("BattleScene/system_").GetComponent<Battle.BattleSystem>().ui.get_item_window;
				Assert.True(boot.StepUntil(() => window.state == GetItemWindow.State.kOpen));
				window.transform.Find("ok_").gameObject.SendMessage("OnClick");

				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Adventure));
				Assert.Equal("episode_event_001", Adventure.AdventureSystem.adventure_data.script_name);
				Assert.Equal(SceneName.DuelTop, Adventure.AdventureSystem.adventure_data.next_scene_name);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The quest's boss battle as QuestState's BattleSuccessHandller starts it (battles/quest, then Battle with the
		/// log and Quest to go back to).</summary>
		static Battle.BattleSystem StartQuestBattle(GameBoot boot)
		{
			battleQuestResponse response = null;
			battleQuestAPI api = new battleQuestAPI();
			api.success_handler = r => response = r;
			api.Request("1", "0");
			Assert.True(boot.StepUntil(() => response != null));
			GameSystem.instance.scene_manager.NextScene(SceneName.Battle, null, new BattleSceneParameter(response.serverResponse, SceneName.Quest));
			Assert.True(boot.StepUntil(() => boot.Find("BattleScene/system_") != null));
			return boot.Find("BattleScene/system_").GetComponent<Battle.BattleSystem>();
		}

		/// <summary>Presses OK on the common popup once it is open (with that title, unless empty).</summary>
		static void PopupOK(GameBoot boot, string title)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			List<UILabel> texts = (List<UILabel>)GameBoot.Value(popup, "_TextList");
			Assert.True(boot.StepUntil(() => popup.IsOpen && GameSystem.instance.input_service.isInputEnable && (title == "" || texts[0].text == title)), title + string.Join("\n", boot.Errors));
			((List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == "OK").SendMessage("OnClick");
		}

		/// <summary>What the start does before a battle: the title's master download and the resource download.</summary>
		static void Prepare(GameBoot boot)
		{
			boot.TakeMasterData();
			boot.TakeResources();
		}
	}
}
