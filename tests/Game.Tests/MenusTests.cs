using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>The menus reached from the home menu (notices, missions, gifts, episodes, profile, friends, items, help, legal),
	/// each through AppSceneManager as the home menu opens it, against the server stand-in.</summary>
	public class MenusTests
	{
		/// <summary>Boots to Title, takes the master data as the title's game start does, then opens the scene as the home menu does.</summary>
		static void Open(GameBoot boot, SceneName scene, object param = null)
		{
			boot.TakeMasterData();
			boot.Open(scene, param);
		}

		/// <summary>The title and body of the common popup, once one with a text has opened.</summary>
		static string PopupText(GameBoot boot)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			List<UILabel> texts = (List<UILabel>)GameBoot.Value(popup, "_TextList");
			Assert.True(boot.StepUntil(() => popup.IsOpen && texts[0].text + texts[1].text != "" && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			return (texts[0].text + "\n" + texts[1].text).Trim();
		}

		/// <summary>Presses a button of the open common popup and plays until it has closed (or another text has opened).</summary>
		static void PopupPress(GameBoot boot, CommonPopUpWindow.ButtonType button)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			List<UILabel> texts = (List<UILabel>)GameBoot.Value(popup, "_TextList");
			Assert.True(boot.StepUntil(() => popup.IsOpen && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			string text = texts[0].text + texts[1].text;
			((List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == button.ToString()).SendMessage("OnClick");
			Assert.True(boot.StepUntil(() => !popup.IsOpen || texts[0].text + texts[1].text != text));
		}

		static string Text(GameBoot boot, string path)
		{
			return boot.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>The notices open on the one asked for; browsing to the unread one reads it; back posts its id and goes home.</summary>
		[Fact]
		public void NoticesShowTheAskedOneAndPostTheReadIds()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Information, 2);
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("InformationStateMachine"), "InformationMainState") != null));
				Assert.Equal("メンテナンス終了のお知らせ", Text(boot, "InformationStateMachine/info_banner_manager_/info_title_"));

				boot.Find("InformationStateMachine/info_banner_manager_/banner_list_control_/left_arrow_").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Text(boot, "InformationStateMachine/info_banner_manager_/info_title_") == "新イベント開催のお知らせ"));

				boot.Find("InformationStateMachine/back_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.HomeMenu));
				GameServer.Request read = boot.Server.Requests.Single(r => r.Method == "POST" && r.Path == "api/information");
				string[] ids = ((string)LitJson.JsonMapper.ToObject(read.Body)["reads"]).Split(',');
				Assert.Contains("1", ids);
				Assert.DoesNotContain("2", ids);
				Assert.Empty(boot.Errors);
			}
		}

		static string[] MissionTitles(Transform list)
		{
			return list.GetComponentsInChildren<Mission.MissionItem>().Select(i => i.transform.Find("information_/title_text_").GetComponent<UILabel>().text).ToArray();
		}

		/// <summary>The daily missions are listed; accepting a cleared one asks for its reward and shows what came; a taken one's accept sends nothing; the special tab lists its own.</summary>
		[Fact]
		public void MissionAcceptShowsTheRewardsAndTabsFilter()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Mission);
				Transform list = boot.Find("MissionMain/mission_window_/container_").transform;
				Assert.True(boot.StepUntil(() => list.childCount == 3));
				Mission.MissionItem cleared = list.GetComponentsInChildren<Mission.MissionItem>().Single(i => i.transform.Find("accept_status_text_").GetComponent<UILabel>().text == "受け取る");

				cleared.transform.Find("accept_button_").gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Text(boot, "MissionMain/accept_window_/container_/main_text_").Contains("ミッションを1個クリアしました！")));
				Assert.Contains("スタミナドリンク×2", Text(boot, "MissionMain/accept_window_/container_/main_text_"));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/mission/acquisition/0/1");

				boot.Find("MissionMain/accept_window_/close_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => list.GetComponentsInChildren<Mission.MissionItem>().Count(i => i.transform.Find("accept_status_text_").GetComponent<UILabel>().text == "受け取り済") == 1));

				list.GetComponentsInChildren<Mission.MissionItem>().Single(i => i.transform.Find("accept_status_text_").GetComponent<UILabel>().text == "受け取り済").transform.Find("accept_button_").gameObject.SendMessage("OnClick");
				Assert.False(boot.StepUntil(() => boot.Server.Requests.Count(r => r.Path.StartsWith("api/mission/acquisition")) > 1, 1));

				boot.Find("MissionMain/mission_window_/special_tab").SendMessage("OnClick");
				Assert.Equal(3, list.GetComponentsInChildren<Mission.MissionItem>().Length);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Each filter of the pulldown leaves its missions of the tab, and the pulldown shows the filter's name; a tab keeps the filter.</summary>
		[Fact]
		public void MissionFiltersLeaveTheirMissions()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Mission);
				const string pulldown = "MissionMain/mission_window_/pulldown_";
				Transform list = boot.Find("MissionMain/mission_window_/container_").transform;
				Assert.True(boot.StepUntil(() => list.childCount == 3));
				foreach (var filter in new[] { ("not_progressing", "未着手", 1), ("progressing", "進行中", 2), ("achieved", "達成", 1), ("receipt", "受け取り済", 0), ("all", "すべて", 3) })
				{
					boot.Find(pulldown).SendMessage("OnClick");
					boot.Find(pulldown + "/" + filter.Item1).SendMessage("OnClick");
					Assert.Equal(filter.Item3, MissionTitles(list).Length);
					Assert.Equal(filter.Item2, Text(boot, pulldown + "/button_text_"));
				}
				boot.Find(pulldown + "/receipt").SendMessage("OnClick");
				boot.Find("MissionMain/mission_window_/special_tab").SendMessage("OnClick");
				Assert.Equal(new[] { "ガチャを1回引こう" }, MissionTitles(list));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The items are listed; selling two of one asks the server with the count and lists again; an unsellable one says so.</summary>
		[Fact]
		public void ItemSellSendsTheCountAndListsAgain()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Item);
				Transform list = boot.Find("ItemStateMachine/item_list_manager_/container_").transform;
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("ItemStateMachine"), "ItemMainState") != null));
				ItemList.ItemInformationItem[] items = list.GetComponentsInChildren<ItemList.ItemInformationItem>();
				Assert.Equal(5, items.Length);
				Assert.Equal("所持数:5", items[0].transform.Find("count_").GetComponent<UILabel>().text);

				items[0].SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Text(boot, "ItemStateMachine/item_list_manager_/item_count_window_/title_label_") == "スタミナドリンクを売却しますか？"));
				GameObject plus = boot.Find("ItemStateMachine/item_list_manager_/item_count_window_/plus_button_");
				plus.SendMessage("OnPress", true);
				plus.SendMessage("OnPress", false);
				plus.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Text(boot, "ItemStateMachine/item_list_manager_/item_count_window_/sell_count_label_") == "2"));
				Assert.Equal("20", Text(boot, "ItemStateMachine/item_list_manager_/item_count_window_/sell_item_value_label_"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);

				Assert.Equal("所持品を売却しました。", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/item/sell/1/3/2");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Count(r => r.Path == "api/item/list") == 2 && GameBoot.Get(boot.Find("ItemStateMachine"), "ItemMainState") != null));

				items[3].SendMessage("OnClick");
				Assert.Equal("この所持品は売却できません。", PopupText(boot));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The gifts are listed; receiving one shows what came and drops it from the list; receiving all empties the box; the history lists what was received.</summary>
		[Fact]
		public void GiftReceiveOneThenAllThenHistory()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Gift);
				Transform grid = boot.Find("GiftManager/giftGrid").transform;
				Assert.True(boot.StepUntil(() => grid.childCount == 3 && boot.Find("GiftManager/backButton").GetComponent<UIButton>().enabled));
				Assert.Equal("3/200", Text(boot, "GiftManager/giftItemNumLabel"));
				GiftItemCell first = grid.GetComponentsInChildren<GiftItemCell>().Single(c => c.id == 1);
				Assert.Equal("紅焔の細剣", first.transform.Find("itemLabel").GetComponent<UILabel>().text);

				first.SendMessage("OnClick");
				Assert.Equal("アイテムを受け取りました。", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/gift/1");
				Assert.Equal(2, grid.childCount);
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);

				boot.Find("GiftManager/popup/allGetButton").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => grid.childCount == 0 && Text(boot, "GiftManager/getItemCount") == "2/20"));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/gift/0");
				GiftPopUp popup = boot.Find("GiftManager/popup").GetComponent<GiftPopUp>();
				Assert.True(boot.StepUntil(() => (bool)GameBoot.Value(popup, "isActionEnd")));
				boot.Find("GiftManager/popup/getItemAllPopUp/close_button").SendMessage("OnClick");

				boot.Find("GiftManager/history_button").SendMessage("OnClick");
				Transform history = boot.Find("GiftManager/pool_scroll_view").transform;
				Assert.True(boot.StepUntil(() => history.GetComponentsInChildren<GiftHistoryCell>().Length == 2));
				Assert.Equal("期限切れの為消去", history.GetComponentsInChildren<GiftHistoryCell>()[1].transform.Find("stateLabel").GetComponent<UILabel>().text);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The legal notices open in their popup and close; the purchase history lists what the server gives; home leaves.</summary>
		[Fact]
		public void LegalNoticesAndPurchaseHistory()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Legal);
				Assert.True(boot.StepUntil(() => boot.Find("LegalMain/legal1_button") != null));
				boot.Find("LegalMain/legal1_button").SendMessage("OnClick");
				LegalPopup notice = boot.Find("LegalMain/UIRoot_").GetComponentInChildren<LegalPopup>();
				Assert.StartsWith("特定商取引法に基づく表記", notice.transform.Find("legallabel").GetComponent<UILabel>().text);
				notice.transform.Find("close_button_").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find("LegalMain/UIRoot_").GetComponentInChildren<LegalPopup>() == null));

				boot.Find("LegalMain/history_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Text(boot, "LegalMain/history_message_") != ""));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/shop/raremanadite/history");
				Assert.StartsWith("ショップで【30個】を360円で購入しました。\n購入分 : 30 付与分 : 0\n購入日時 : 2017-09-20 21:15:00", Text(boot, "LegalMain/history_message_"));
				Assert.Equal("購入履歴", Text(boot, "LegalMain/title_message_"));

				boot.Find("LegalMain/back_button_").SendMessage("OnClick");
				Assert.Equal("", Text(boot, "LegalMain/history_message_"));
				boot.Find("LegalMain/home_button_").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.HomeMenu));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The player's own profile shows; a new name typed into the keyboard and a title picked in the title window are sent and shown; back goes home.</summary>
		[Fact]
		public void OwnProfileShowsAndTheNameAndTitleChange()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.UserProfile);
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("UserProfileStateCtrl"), "UserProfileMainState") != null));
				const string view = "UserProfileStateCtrl/main_ctrl/view_area_/";
				Assert.Equal("ハルト", Text(boot, view + "name_label"));
				Assert.Equal("100000001", Text(boot, view + "user_id_label"));
				Assert.Equal("新入生", Text(boot, view + "nick_name_label"));

				boot.Find(view + "name_button").SendMessage("OnClick");
				boot.Find(view + "namechange_keyboard").SendMessage("OnKeyboardResult", "ハルカ");
				Assert.Equal("名前を変更しました。", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/users/update/user/name/ハルカ");
				Assert.Equal("ハルカ", Text(boot, view + "name_label"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);

				boot.Find(view + "nick_name_button").SendMessage("OnClick");
				Transform titles = boot.Find(view + "nickname_window/_LineGrid").transform;
				Assert.Equal(2, titles.childCount);
				Assert.Equal("序列入り", titles.GetChild(1).Find("Label").GetComponent<UILabel>().text);
				titles.GetChild(1).SendMessage("OnClick");
				boot.Find(view + "nickname_window/_CloseButton").SendMessage("OnClick");
				Assert.Equal("二つ名を変更しました。", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/users/update/user/title/2");
				Assert.Equal("序列入り", Text(boot, view + "nick_name_label"));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);

				boot.Find(view + "back_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.HomeMenu));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The friends are listed; accepting a received request is sent and the list reloads; a search by id asks to send a request, which is sent;
		/// an unknown id shows the error.</summary>
		[Fact]
		public void FriendsAcceptAndSearchAndRequest()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Friend);
				const string main = "FriendStateCtrl/main_ctrl/";
				Assert.True(boot.StepUntil(() => boot.Find(main + "friend_scroll/scroll_view") != null && boot.Find(main + "friend_scroll/scroll_view").GetComponentsInChildren<FriendCell>().Length == 2));
				Assert.Equal("2/30", Text(boot, main + "friend_count_label"));
				FriendCell received = boot.Find(main + "receive_scroll/scroll_view").GetComponentsInChildren<FriendCell>().First();
				Assert.Equal("アオイ", received.transform.Find("player_name").GetComponent<UILabel>().text);

				received.transform.Find("ok_button").SendMessage("OnClick");
				Assert.Equal("「アオイ」とフレンドになりました。", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/friend/receipt/4");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Count(r => r.Path == "api/friend") == 2));

				// the id is typed into the one input of the screen (the cells share the scene's main_ctrl)
				boot.Find(main + "search_button").SendMessage("OnClick");
				boot.Find("FriendStateCtrl").GetComponentsInChildren<UIInput>().Single().value = "100000008";
				boot.Find(main + "search_ctrl/button").SendMessage("OnClick");
				Assert.Equal("カナデさんに申請を送りますか？\nLv: 7", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/friend/searchid/100000008");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.Equal("フレンド申請を送りました。", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/friend/request/8");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.Empty(boot.Errors);

				// an id the server does not know: the error shows, no request is sent, the search stays open
				boot.Find(main + "search_button").SendMessage("OnClick");
				boot.Find(main + "search_ctrl/input").GetComponent<UIInput>().value = "123456789";
				boot.Find(main + "search_ctrl/button").SendMessage("OnClick");
				Assert.Contains("お問い合わせコード:00404", PopupText(boot));
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);
				Assert.True(boot.Find(main + "search_ctrl/button").GetComponent<UIButton>().isEnabled);
				Assert.Single(boot.Server.Requests, r => r.Path.StartsWith("api/friend/request/"));
			}
		}

		/// <summary>Another user's profile from a friend list's cell: one who sent a request and is no friend yet can be sent one;
		/// a friend's profile sends none.</summary>
		[Fact]
		public void OtherProfileFromAFriendCellSendsARequest()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Friend);
				const string main = "FriendStateCtrl/main_ctrl/";
				const string view = "UserProfileStateCtrl/main_ctrl/view_area_/";
				Assert.True(boot.StepUntil(() => boot.Find(main + "receive_scroll/scroll_view") != null && boot.Find(main + "receive_scroll/scroll_view").GetComponentsInChildren<FriendCell>().Length == 2));
				boot.Find(main + "receive_scroll/scroll_view").GetComponentsInChildren<FriendCell>().First().transform.Find("cell_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("UserProfileStateCtrl"), "UserProfileMainState") != null));
				Assert.Equal("アオイ", Text(boot, view + "name_label"));

				boot.Find(view + "friend_send_button").SendMessage("OnClick");
				Assert.Equal("フレンド申請を送りました。", PopupText(boot));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/friend/request/4");
				PopupPress(boot, CommonPopUpWindow.ButtonType.OK);

				boot.Find(view + "back_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => boot.Find(main + "friend_scroll/scroll_view") != null && boot.Find(main + "friend_scroll/scroll_view").GetComponentsInChildren<FriendCell>().Length == 2));
				boot.Find(main + "friend_scroll/scroll_view").GetComponentsInChildren<FriendCell>().First().transform.Find("cell_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("UserProfileStateCtrl"), "UserProfileMainState") != null));
				boot.Find(view + "friend_send_button").SendMessage("OnClick");
				Assert.False(boot.StepUntil(() => boot.Server.Requests.Count(r => r.Path.StartsWith("api/friend/request/")) > 1, 1));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>An event episode not yet seen is completed on the server and its story goes to the Adventure scene;
		/// when the story ends and the archive comes back, the skill it opened is shown.</summary>
		[Fact]
		public void EpisodeCompletesGoesToItsStoryAndShowsTheSkill()
		{
			using (GameBoot boot = new GameBoot())
			{
				boot.TakeMasterData();
				GameSystem.instance.SetUserId("1");
				boot.Open(SceneName.Episode);
				int downloaded = 0;
				foreach (string file in new[] { "episode_event_001.lua", "episode_event_001_msg.txt" })
				{
					// the story's resources, as the game's download takes them
					ResourceData data = new ResourceData();
					data.name = System.IO.Path.GetFileNameWithoutExtension(file);
					data.url = "adv/" + file;
					data.type = ResourceType.Common;
					GameSystem.instance.download_manager.Download(data, error => downloaded++);
				}
				EpisodeManager manager = boot.Find("EpisodeStateControl/manager").GetComponent<EpisodeManager>();
				Assert.True(boot.StepUntil(() => GameBoot.Value(manager, "currentEpisodeData") != null && downloaded == 2));
				Assert.True(boot.Find("EpisodeStateControl/manager/episodeGrid/episodePersonal/newObject").activeSelf);
				boot.Find("EpisodeStateControl/manager/episodeGrid/episodeEvent").SendMessage("OnClick");
				const string kChapters = "EpisodeStateControl/manager/episodeObject/parentObject/parentgrid";
				Assert.True(boot.StepUntil(() => boot.Find(kChapters) != null && boot.Find(kChapters).transform.childCount == 2));
				Transform chapters = boot.Find(kChapters).transform;
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/episodes/lists/5");
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/episodes/1/index/new");

				chapters.GetChild(0).SendMessage("OnClick");
				Transform episodes = boot.Find("EpisodeStateControl/manager/episodeObject/childObject/childgrid").transform;
				Assert.Equal(2, episodes.childCount);
				Assert.Equal("お宝の地図", episodes.GetChild(0).Find("episodeName").GetComponent<UILabel>().text);
				episodes.GetChild(0).SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Adventure));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/episodes/1/complete/5/1");
				Adventure.AdventureData story = Adventure.AdventureSystem.adventure_data;
				Assert.Equal("episode_event_001", story.script_name);

				// the story plays; its end goes on to the scene its data names
				Assert.True(boot.StepUntil(() => boot.Find("AdventureScene/adventure_system_/message_ctrl_/ui_bottom_/Message(Clone)/body_/scale_anime_/next_") != null));
				GameSystem.instance.scene_manager.NextScene(story.next_scene_name);
				CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Episode && popup.IsOpen && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
				EpisodeSkillManager skill = popup.GetComponentInChildren<EpisodeSkillManager>();
				Assert.Equal("解放", skill.transform.Find("titleLabel").GetComponent<UILabel>().text);
				Assert.Equal("攻撃アップ", skill.transform.Find("openBase/openSkilName").GetComponent<UILabel>().text);
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Count(r => r.Path == "api/episodes/lists/5") == 2));
				Assert.Empty(boot.Errors);
			}
		}
	}
}
