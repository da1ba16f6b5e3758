using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>The duel, the duel festa, the relief list, the event rankings and the guild war, each opened through AppSceneManager
	/// as the home menu or its banners open it, against the server stand-in.</summary>
	public class EventsTests
	{
		/// <summary>Boots to Title, takes the master data and the user and lets the input on as the title's game start does, then opens the scene.</summary>
		static void Open(GameBoot boot, SceneName scene, object param = null)
		{
			boot.TakeMasterData();
			boot.TakeHome();
			GameSystem.instance.input_service.isInputEnable = true;
			Go(boot, scene, param);
		}

		/// <summary>Opens the home as the title does (with the resources the download takes), comes back from the notice it shows
		/// first, closes the operator's notices and taps the home's n-th banner.</summary>
		static void FromBanner(GameBoot boot, int banner)
		{
			boot.TakeMasterData();
			boot.TakeResources();
			boot.TakeHome();
			GameSystem.instance.input_service.isInputEnable = true;
			Go(boot, SceneName.HomeMenu);
			UIButton ok = ((List<UIButton>)GameBoot.Value(GameSystem.instance.common_popup_window, "_ButtonList")).Single(b => b.name == "OK");
			Assert.True(boot.StepUntil(() =>
			{
				if (GameBoot.Get(boot.Find("InformationStateMachine"), "InformationMainState") != null && GameSystem.instance.input_service.isInputEnable)
				{
					boot.Find("InformationStateMachine/back_button").SendMessage("OnClick");
				}
				if (GameSystem.instance.common_popup_window.IsOpen && ok.gameObject.activeInHierarchy && GameSystem.instance.input_service.isInputEnable)
				{
					ok.SendMessage("OnClick");
				}
				return GameBoot.Get(boot.Find("HomeMenuStateControl"), "HomeMenuMainState") != null;
			}, 60));
			Tap(boot, "HomeMenuStateControl/BannerArea/EventBanner/scroll_view_/banners/EventBannerItem_0" + banner + "/trigger_");
		}

		static void Go(GameBoot boot, SceneName scene, object param = null)
		{
			boot.Open(scene, param);
		}

		static void Tap(GameBoot boot, string path)
		{
			GameObject target = null;
			Assert.True(boot.StepUntil(() => (target = boot.Find(path)) != null && GameSystem.instance.input_service.isInputEnable), path);
			target.SendMessage("OnClick");
		}

		static string Text(GameBoot boot, string path)
		{
			GameObject target = boot.Find(path);
			return target == null ? null : target.GetComponent<UILabel>().text;
		}

		/// <summary>Presses a button of the open common popup, once it takes input.</summary>
		static void PopupPress(GameBoot boot, CommonPopUpWindow.ButtonType button)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			Assert.True(boot.StepUntil(() => popup.IsOpen && GameSystem.instance.input_service.isInputEnable));
			((List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == button.ToString()).SendMessage("OnClick");
		}

		static bool Requested(GameBoot boot, string path)
		{
			return boot.Server.Requests.Any(r => r.Path == path);
		}

		/// <summary>The duel top shows the player's grade, and none of the guild war's buttons; a deck and a rival (its cell
		/// carrying no copy of the scene's controller) are picked, the rival's party asked for and confirmed; the duel battle is
		/// asked for with that deck and the battle scene follows with its log, to come back to the duel top.</summary>
		[Fact]
		public void DuelPicksARivalAndGoesToTheBattle()
		{
			using (GameBoot boot = new GameBoot())
			{
				DuelDataManager.Instance.duel_param = null;
				Open(boot, SceneName.DuelTop);
				Assert.True(boot.StepUntil(() => Text(boot, "DuelTopStateCtrl/main_ctrl/rank_point_label") == "250pt"));
				Assert.Equal("グレード3", Text(boot, "DuelTopStateCtrl/main_ctrl/user_grade_label"));
				Assert.Equal("あと 50pt", Text(boot, "DuelTopStateCtrl/main_ctrl/next_rank_point_label"));
				Assert.True(Requested(boot, "api/duel"));
				DuelTopMain top = boot.Find("DuelTopStateCtrl/main_ctrl").GetComponent<DuelTopMain>();
				Assert.All(new[] { "gvg_ranking_btn", "gvg_reward_btn", "adv_btn" }, b => Assert.False(((UIButton)GameBoot.Value(top, b)).gameObject.activeInHierarchy, b));

				Tap(boot, "DuelTopStateCtrl/main_ctrl/rival_btn");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.DuelPlayerSelect));
				Transform list = null;
				Assert.True(boot.StepUntil(() => boot.Find("DuelPlayerSelectStateCtrl/main_ctrl/pool_scroll_view") != null
					&& (list = boot.Find("DuelPlayerSelectStateCtrl/main_ctrl/pool_scroll_view").transform).GetComponentsInChildren<DuelPartnerCell>().Length == 2));
				DuelPartnerCell rival = list.GetComponentsInChildren<DuelPartnerCell>()[0];
				Assert.Equal("ユウキ", rival.transform.Find("player_name_label").GetComponent<UILabel>().text);
				Assert.Null(rival.transform.Find("main_ctrl"));

				DeckSelectButtonCtrl deck = boot.Find("DuelPlayerSelectStateCtrl/main_ctrl/deck_button").GetComponent<DeckSelectButtonCtrl>();
				Assert.True(boot.StepUntil(() => (bool)GameBoot.Value(deck, "is_complete")));
				Tap(boot, "DuelPlayerSelectStateCtrl/main_ctrl/deck_button/button");
				Tap(boot, "DuelPlayerSelectStateCtrl/main_ctrl/deck_button/window_prefab(Clone)/sub1_button");
				Assert.True(boot.StepUntil(() => Text(boot, "DuelPlayerSelectStateCtrl/main_ctrl/deck_button/select_deck_name") == "サブ1"));

				rival.transform.Find("cell_button").gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Requested(boot, "api/duel/partyInfo/2/0")));
				OpponentConfirmationPopup popup = (OpponentConfirmationPopup)GameBoot.Value(boot.Find("DuelPlayerSelectStateCtrl/main_ctrl").GetComponent<DuelPlayerSelectMainCtrl>(), "popup");
				Assert.True(boot.StepUntil(() => popup.IsOpen));
				popup.transform.Find("ok_button").gameObject.SendMessage("OnClick");

				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Battle));
				Assert.True(Requested(boot, "api/battles/duel/2/1"));
				BattleSceneParameter battle = GameSystem.instance.scene_manager.GetParameter<BattleSceneParameter>();
				Assert.Equal(SceneName.DuelTop, battle.pop_scene_name_);
				Assert.Equal(1, battle.server_response_.winning);
				Assert.Equal(3, battle.server_response_.logs.Length);
				Assert.Equal(2, GameSystem.instance.user_parameter_.current_bp);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The duel's rival pick rests on the player's BP and the confirmation: with no BP left the BP recovery window opens and no
		/// rival's party is asked for; a confirmation cancelled asks for no battle and lets the player pick again.</summary>
		[Fact]
		public void DuelRivalPickNeedsBpAndAConfirmation()
		{
			using (GameBoot boot = new GameBoot())
			{
				DuelDataManager.Instance.duel_param = null;
				Open(boot, SceneName.DuelTop);
				Assert.True(boot.StepUntil(() => Text(boot, "DuelTopStateCtrl/main_ctrl/rank_point_label") == "250pt"));
				Tap(boot, "DuelTopStateCtrl/main_ctrl/rival_btn");
				Transform list = null;
				Assert.True(boot.StepUntil(() => boot.Find("DuelPlayerSelectStateCtrl/main_ctrl/pool_scroll_view") != null
					&& (list = boot.Find("DuelPlayerSelectStateCtrl/main_ctrl/pool_scroll_view").transform).GetComponentsInChildren<DuelPartnerCell>().Length == 2));
				DuelPartnerCell rival = list.GetComponentsInChildren<DuelPartnerCell>()[1];

				GameSystem.instance.user_parameter_.setBP(0, 5);
				rival.transform.Find("cell_button").gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Requested(boot, "api/item/list")));
				PopupPress(boot, CommonPopUpWindow.ButtonType.Cancel);
				Assert.False(Requested(boot, "api/duel/partyInfo/3/0"));

				GameSystem.instance.user_parameter_.setBP(3, 5);
				DuelPlayerSelectMainCtrl main = boot.Find("DuelPlayerSelectStateCtrl/main_ctrl").GetComponent<DuelPlayerSelectMainCtrl>();
				Assert.True(boot.StepUntil(() => !main.isTargetSelecet && !GameSystem.instance.common_popup_window.IsOpen));
				rival.transform.Find("cell_button").gameObject.SendMessage("OnClick");
				OpponentConfirmationPopup popup = (OpponentConfirmationPopup)GameBoot.Value(main, "popup");
				Assert.True(boot.StepUntil(() => popup.IsOpen));
				Assert.True(Requested(boot, "api/duel/partyInfo/3/0"));
				popup.transform.Find("cancel_button").gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => !popup.IsOpen && !main.isTargetSelecet));
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/battles/"));
				Assert.Equal(SceneName.DuelPlayerSelect, GameSystem.instance.scene_manager.current);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>From the guild duel's top (the home's guild-war banner), the reward table lists the fifteen grades with the
		/// player at the third; the guild ranking lists both guilds with the player's second and the points to the first, and the guild
		/// war's rewards show the team's rank; the duel ranking lists a page, asks for the next one, and a ranker opens that user's profile.</summary>
		[Fact]
		public void DuelRewardsRankingAndGuildRanking()
		{
			using (GameBoot boot = new GameBoot())
			{
				FromBanner(boot, 5);
				Assert.True(boot.StepUntil(() => Text(boot, "DuelTopStateCtrl/main_ctrl/gvg_score_label_") == "640"));
				Assert.Equal("-蒼穹隊-", Text(boot, "DuelTopStateCtrl/main_ctrl/team_name_label_"));
				Assert.True(Requested(boot, "api/duel/5"));

				Tap(boot, "DuelTopStateCtrl/main_ctrl/reward_btn");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.DuelReward));
				Transform rewards = null;
				Assert.True(boot.StepUntil(() => boot.Find("DuelRewardStateCtrl/main_/beginner_pool_scroll_view") != null
					&& (rewards = boot.Find("DuelRewardStateCtrl/main_/beginner_pool_scroll_view").transform).GetComponentsInChildren<DuelBeginnerRewardCell>().Length == 15));
				DuelBeginnerRewardCell current = rewards.GetComponentsInChildren<DuelBeginnerRewardCell>().Single(c => c.transform.Find("player_icon").gameObject.activeSelf);
				Assert.Equal("グレード3", current.transform.Find("grade_label").GetComponent<UILabel>().text);
				Assert.Equal(2, rewards.GetComponentsInChildren<DuelBeginnerRewardCell>().Count(c => c.transform.Find("achievement_icon").gameObject.activeSelf));
				Tap(boot, "DuelRewardStateCtrl/main_/back_button");

				Assert.True(boot.StepUntil(() => Text(boot, "DuelTopStateCtrl/main_ctrl/gvg_score_label_") == "640"));
				Tap(boot, "DuelTopStateCtrl/main_ctrl/gvg_ranking_obj/gvg_ranking_btn");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.GvGGuildRanking));
				Assert.True(boot.StepUntil(() => Text(boot, "GuildRankingStateCtrl/main_ctrl/current_rank_label") == "2位"));
				Assert.Equal("(あと 2400P)", Text(boot, "GuildRankingStateCtrl/main_ctrl/point_label"));
				Assert.Equal(2, boot.Find("GuildRankingStateCtrl/main_ctrl/grid").GetComponentsInChildren<GuildRankingCell>().Length);
				Assert.True(Requested(boot, "api/eventDuel/gvgGuildRanking/5"));
				Tap(boot, "GuildRankingStateCtrl/main_ctrl/back_button");

				Assert.True(boot.StepUntil(() => Text(boot, "DuelTopStateCtrl/main_ctrl/gvg_score_label_") == "640"));
				Tap(boot, "DuelTopStateCtrl/main_ctrl/gvg_reward_obj/gvg_reward_btn");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Ranking2));
				Tap(boot, "RankingStateMachine/rankingTop/tab_ctrl/grid_/Tab1");
				Assert.Equal("2位", Text(boot, "RankingStateMachine/rankingTop/headerInformation/leftCenter"));
				Assert.True(Requested(boot, "api/event/5/reward"));
				Tap(boot, "RankingStateMachine/rankingTop/backButton");

				Assert.True(boot.StepUntil(() => Text(boot, "DuelTopStateCtrl/main_ctrl/gvg_score_label_") == "640"));
				Tap(boot, "DuelTopStateCtrl/main_ctrl/top_ranker_btn");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.DuelRankingList));
				Transform rankers = null;
				Assert.True(boot.StepUntil(() => boot.Find("DuelRankingListStateCtrl/main_ctrl/pool_scroll_view") != null
					&& (rankers = boot.Find("DuelRankingListStateCtrl/main_ctrl/pool_scroll_view").transform).GetComponentsInChildren<DuelRankingCell>().Length == 3));
				Assert.Equal("1位", rankers.GetComponentsInChildren<DuelRankingCell>()[0].transform.Find("label").GetComponent<UILabel>().text);
				Assert.Null(rankers.GetComponentsInChildren<DuelRankingCell>()[0].transform.Find("main_ctrl"));
				Assert.DoesNotContain(boot.Find("DuelRankingListStateCtrl/main_ctrl").GetComponentsInChildren<UIButton>(), b => b.name == "my_page_button");
				DuelRankingButton[] pages = boot.Find("DuelRankingListStateCtrl/main_ctrl/button_area/grid").GetComponentsInChildren<DuelRankingButton>();
				Assert.Equal(2, pages.Length);
				pages[1].transform.Find("button").gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Requested(boot, "api/duel/ranking/2")));

				rankers.GetComponentsInChildren<DuelRankingCell>()[0].gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.UserProfile));
				Assert.Equal(4, GameSystem.instance.scene_manager.GetParameter<UserProfileSetting>().user_id);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The event ranking opens on its rewards (the player's group and rank, a ranking and a score tab, whose rows list
		/// their rewards); the user ranking asks for the player's group's first page and marks the player; a ranker opens that user's profile,
		/// whose back returns to the user ranking with the player marked again.</summary>
		[Fact]
		public void EventRankingShowsRewardsAndRankers()
		{
			using (GameBoot boot = new GameBoot())
			{
				RankingParam param = new RankingParam();
				param.eventId = 4;
				param.bgName = "bg_griffin";
				param.previousScene = SceneName.DuelFestaTop;
				param.previousSceneParam = new DuelFestaSettingParameter(4, (int)Definitions.EventType.GRIPS);
				Open(boot, SceneName.Ranking2, param);
				Assert.True(boot.StepUntil(() => Text(boot, "RankingStateMachine/rankingTop/headerInformation/leftCenter") == "ロイヤル 12位"));
				Assert.Equal("(あと 600P)", Text(boot, "RankingStateMachine/rankingTop/headerInformation/next"));
				Assert.True(Requested(boot, "api/event/4/reward"));
				Assert.Equal(2, boot.Find("RankingStateMachine/rankingTop/tab_ctrl/grid_").transform.childCount);
				Tap(boot, "RankingStateMachine/rankingTop/tab_ctrl/grid_/Tab1");
				Ranking.UI.ListItem[] rows = boot.Find("RankingStateMachine/rankingTop/grid").GetComponentsInChildren<Ranking.UI.ListItem>();
				Assert.Equal(new[] { "スコア\n1000", "スコア\n5000" }, rows.Select(r => r.transform.Find("scoreLabel").GetComponent<UILabel>().text));
				Assert.Equal("紅焔の細剣", rows[1].GetComponentsInChildren<Ranking.UI.RewardItemIcon>()[0].transform.Find("nameLabel").GetComponent<UILabel>().text);

				Tap(boot, "RankingStateMachine/ranking_category_ctrl_/ranking_");
				Transform list = boot.Find("RankingStateMachine/rankingTopHeader/user_ranking_list_ctrl/grid_").transform;
				Assert.True(boot.StepUntil(() => list.GetComponentsInChildren<Ranking.UserRankingItem>().Length == 3));
				Assert.True(Requested(boot, "api/event/4/ranking/1/group/1/page/0"));
				Ranking.UserRankingItem[] items = list.GetComponentsInChildren<Ranking.UserRankingItem>();
				Assert.Equal("アヤセ", items[0].transform.Find("name_").GetComponent<UILabel>().text);

				Tap(boot, "RankingStateMachine/rankingTopHeader/user_ranking_list_ctrl/grid_/" + items[0].name);
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.UserProfile));
				Assert.Equal(4, GameSystem.instance.scene_manager.GetParameter<UserProfileSetting>().user_id);

				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("UserProfileStateCtrl"), "UserProfileMainState") != null));
				boot.Find("UserProfileStateCtrl/main_ctrl/view_area_/back_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => (list = boot.Find("RankingStateMachine/rankingTopHeader/user_ranking_list_ctrl/grid_")?.transform) != null
					&& list.GetComponentsInChildren<Ranking.UserRankingItem>().Length == 3));
				Assert.True(((UISprite)GameBoot.Value(list.GetComponentsInChildren<Ranking.UserRankingItem>()[2], "user_icon_")).enabled);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>A player outside every group (event 7: group 0) sees the rewards with the rank "ランク外".</summary>
		[Fact]
		public void EventRankingOutsideTheGroups()
		{
			using (GameBoot boot = new GameBoot())
			{
				RankingParam param = new RankingParam();
				param.eventId = 7;
				param.bgName = "bg_griffin";
				param.previousScene = SceneName.DuelFestaTop;
				param.previousSceneParam = new DuelFestaSettingParameter(7, (int)Definitions.EventType.GRIPS);
				Open(boot, SceneName.Ranking2, param);
				Assert.True(boot.StepUntil(() => Text(boot, "RankingStateMachine/rankingTop/headerInformation/leftCenter") == "ランク外"), string.Join("\n", boot.Errors));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The festa top (the home's festa banner) shows the player's festa rank and score; its rewards open the event
		/// ranking and the team edit, which come back to it; the player select lists the festa's rivals with the festa rank, and a confirmed rival
		/// is fought through the event duel battle.</summary>
		[Fact]
		public void DuelFestaRewardsAndPlayerSelect()
		{
			using (GameBoot boot = new GameBoot())
			{
				FromBanner(boot, 4);
				Assert.True(boot.StepUntil(() => Text(boot, "DuelFestaTopStateCtrl/main_ctrl/rank_label") == "ランキング 12位"));
				Assert.Equal("スコア 1500P", Text(boot, "DuelFestaTopStateCtrl/main_ctrl/point_label"));
				Assert.True(Requested(boot, "api/eventDuel/top/6"));
				Assert.True(Requested(boot, "api/parties/2"));
				DuelFestaSettingParameter festa = GameSystem.instance.scene_manager.GetParameter<DuelFestaSettingParameter>();

				Tap(boot, "DuelFestaTopStateCtrl/main_ctrl/reward_button");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Ranking2));
				Assert.True(boot.StepUntil(() => Text(boot, "RankingStateMachine/rankingTop/headerInformation/leftCenter") == "ロイヤル 12位"));
				boot.Find("RankingStateMachine/rankingTop/backButton").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Text(boot, "DuelFestaTopStateCtrl/main_ctrl/rank_label") == "ランキング 12位"));
				Assert.Same(festa, GameSystem.instance.scene_manager.GetParameter<DuelFestaSettingParameter>());

				Tap(boot, "DuelFestaTopStateCtrl/main_ctrl/team_edit_button");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.TeamEdit));
				Assert.Same(festa, GameSystem.instance.scene_manager.GetParameter<TeamEditSetting>().parameter_);
				Tap(boot, "TeamEdit/Header/Back");
				Assert.True(boot.StepUntil(() => Text(boot, "DuelFestaTopStateCtrl/main_ctrl/rank_label") == "ランキング 12位"));

				Tap(boot, "DuelFestaTopStateCtrl/main_ctrl/player_select_button");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.DuelFestaPlayerSelect));
				Transform list = null;
				Assert.True(boot.StepUntil(() => boot.Find("DuelFestaPlayerSelectStateCtrl/main_ctrl/pool_scroll_view") != null
					&& (list = boot.Find("DuelFestaPlayerSelectStateCtrl/main_ctrl/pool_scroll_view").transform).GetComponentsInChildren<DuelPartnerCell>().Length == 2));
				Assert.True(Requested(boot, "api/eventDuel/list/6"));
				DuelPartnerCell[] cells = list.GetComponentsInChildren<DuelPartnerCell>();
				Assert.Equal("ランク 1位", cells[0].transform.Find("order_label").GetComponent<UILabel>().text);
				Assert.Equal("ランク -位", cells[1].transform.Find("order_label").GetComponent<UILabel>().text);

				cells[0].transform.Find("cell_button").gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Requested(boot, "api/duel/partyInfo/4/2")));
				OpponentConfirmationPopup popup = (OpponentConfirmationPopup)GameBoot.Value(boot.Find("DuelFestaPlayerSelectStateCtrl/main_ctrl").GetComponent<DuelFestaPlayerSelectMainCtrl>(), "popup");
				Assert.True(boot.StepUntil(() => popup.IsOpen));
				popup.transform.Find("ok_button").gameObject.SendMessage("OnClick");

				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Battle));
				Assert.True(Requested(boot, "api/battles/eventDuel/6/4/0/0"));
				BattleSceneParameter battle = GameSystem.instance.scene_manager.GetParameter<BattleSceneParameter>();
				Assert.Equal(SceneName.DuelFestaTop, battle.pop_scene_name_);
				Assert.Same(festa, battle.pop_scene_parameter_);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The relief list (from the quest select of a raid event) lists the raids others ask help for; helping one,
		/// once confirmed, asks for the event battle on that raid and goes to the battle, to come back to the quest select.</summary>
		[Fact]
		public void ReliefHelpsARaid()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Relief, new ReliefSettingParameter(1, (int)Definitions.EventType.RAID));
				Transform list = null;
				Assert.True(boot.StepUntil(() => boot.Find("ReliefStateCtrl/main_ctrl/pool_view") != null
					&& (list = boot.Find("ReliefStateCtrl/main_ctrl/pool_view").transform).GetComponentsInChildren<ReliefCell>().Length == 2));
				Assert.True(Requested(boot, "api/battles/help/list"));
				ReliefCell cell = list.GetComponentsInChildren<ReliefCell>()[1];
				Assert.Equal("アヤセからの救援要請", cell.transform.Find("name_label").GetComponent<UILabel>().text);

				cell.gameObject.SendMessage("OnClick");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Battle));
				Assert.True(Requested(boot, "api/battles/eventDuel/1/12/0/0"));
				BattleSceneParameter battle = GameSystem.instance.scene_manager.GetParameter<BattleSceneParameter>();
				Assert.Equal(SceneName.QuestSelect, battle.pop_scene_name_);
				Assert.Equal(4, battle.pop_scene_parameter_);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The guild war (the home's GvG2 banner) shows both guilds' areas and the player's log; an enemy area lists
		/// its members; a deck is picked and a member confirmed; the event battle is asked for with that deck and the battle scene
		/// follows, to come back to the guild war.</summary>
		[Fact]
		public void GuildWarPicksAnAreaAMemberAndADeck()
		{
			using (GameBoot boot = new GameBoot())
			{
				FromBanner(boot, 6);
				Transform areas = null;
				Assert.True(boot.StepUntil(() => boot.Find("GvG2Scene/ui_root_/area_select_root_/area_item_root_") != null
					&& (areas = boot.Find("GvG2Scene/ui_root_/area_select_root_/area_item_root_").transform).GetComponentsInChildren<GvG2.UI.AreaItem>().Length == 2));
				Assert.True(Requested(boot, "api/event/3/guild"));
				GvG2SceneParameter param = GameSystem.instance.scene_manager.GetParameter<GvG2SceneParameter>();
				Assert.True(Requested(boot, "api/parties/1"));
				Assert.Equal("2/3", areas.GetChild(0).Find("count_label_").GetComponent<UILabel>().text);
				Assert.Equal(2, boot.Find("GvG2Scene/ui_root_/area_select_root_/log_area_/grid_").transform.childCount);

				areas.GetChild(0).gameObject.SendMessage("OnClick");
				Transform members = null;
				Assert.True(boot.StepUntil(() => boot.Find("GvG2Scene/ui_root_/member_select_root_/grid_") != null
					&& (members = boot.Find("GvG2Scene/ui_root_/member_select_root_/grid_").transform).GetComponentsInChildren<GvG2.UI.MemberItem>().Length == 3));
				Assert.True(Requested(boot, "api/event/3/guild/1/enemy"));

				Tap(boot, "GvG2Scene/ui_root_/member_select_root_/deck_select_button_");
				Tap(boot, "GvG2Scene/ui_root_/member_select_root_/deck_select_button_component_/window_prefab_(Clone)/sub1_button");
				Assert.True(boot.StepUntil(() => param.party_index_ == 1 && !boot.Find("GvG2Scene/ui_root_/member_select_root_/deck_select_button_component_").GetComponent<DeckSelectButton>().window_is_open));
				Assert.Equal("サブ1", Text(boot, "GvG2Scene/ui_root_/member_select_root_/deck_select_button_component_/deck_name_label_"));

				members.GetComponentsInChildren<GvG2.UI.MemberItem>()[0].gameObject.SendMessage("OnClick");
				OpponentConfirmationPopup popup = null;
				Assert.True(boot.StepUntil(() => (popup = boot.Find("GvG2Scene/ui_root_/member_select_root_").GetComponent<GvG2.UI.MemberSelectRoot>().opponent_confirmation_popup).IsOpen));
				popup.transform.Find("ok_button").gameObject.SendMessage("OnClick");

				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Battle));
				Assert.True(Requested(boot, "api/battles/eventDuel/3/4/1"));
				BattleSceneParameter battle = GameSystem.instance.scene_manager.GetParameter<BattleSceneParameter>();
				Assert.Equal(SceneName.GvG2, battle.pop_scene_name_);
				Assert.Same(param, battle.pop_scene_parameter_);
				Assert.Empty(boot.Errors);
			}
		}
	}
}
