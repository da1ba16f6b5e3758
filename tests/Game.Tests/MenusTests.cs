using System;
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
			Assert.True(boot.StepUntil(() => GameSystem.instance != null && GameSystem.instance.scene_manager.current == SceneName.Title));
			titleMasterListRespons list = null;
			titleMasterListAPI list_api = new titleMasterListAPI();
			list_api.success_handler = r => list = r;
			list_api.Request("0");
			Assert.True(boot.StepUntil(() => list != null));
			foreach (string name in list.masterData)
			{
				string json = string.Empty;
				titleMasterResponse response = null;
				for (int page = 0; response == null || page < response.masterData.maxPage; page++)
				{
					response = null;
					titleMasterAPI api = new titleMasterAPI();
					api.success_handler = r => response = r;
					api.Request(name, page.ToString());
					Assert.True(boot.StepUntil(() => response != null), name);
					json += response.masterData.stringData;
				}
				GameSystem.instance.master_data_service.SetMaster(name, json);
			}
			GameSystem.instance.scene_manager.NextScene(scene, null, param);
			Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == scene));
			EngineHost.Step();
		}

		/// <summary>The errors logged, but the one of the Title scene that has not joined yet.</summary>
		static string[] Errors(GameBoot boot)
		{
			return boot.Errors.Where(e => !e.Contains("Title.TitleStateControl")).ToArray();
		}

		/// <summary>The body of the common popup, once one with a body has opened.</summary>
		static string PopupText(GameBoot boot)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			UILabel body = ((System.Collections.Generic.List<UILabel>)GameBoot.Value(popup, "_TextList"))[1];
			Assert.True(boot.StepUntil(() => popup.IsOpen && body.text != "" && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			return body.text;
		}

		/// <summary>Presses a button of the open common popup.</summary>
		static void PopupPress(GameBoot boot, CommonPopUpWindow.ButtonType button)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			Assert.True(boot.StepUntil(() => popup.IsOpen && (bool)GameBoot.Value(GameSystem.instance.input_service, "isInputEnable")));
			((System.Collections.Generic.List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == button.ToString()).SendMessage("OnClick");
		}

		static string Text(GameBoot boot, string path)
		{
			return boot.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>Job 17: the notices open on the one asked for; browsing to the unread one reads it; back posts its id and goes home.</summary>
		[Fact]
		public void NoticesShowTheAskedOneAndPostTheReadIds()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Information, 2);
				Information.InformationStateMachine info = boot.Find("InformationStateMachine").GetComponent<Information.InformationStateMachine>();
				Assert.True(boot.StepUntil(() => GameBoot.Get(info.gameObject, "InformationMainState") != null));
				Assert.Equal("メンテナンス終了のお知らせ", Text(boot, "InformationStateMachine/info_banner_manager_/info_title_"));

				boot.Find("InformationStateMachine/info_banner_manager_").GetComponent<Information.InformationBannerManager>().prevItem();
				Assert.True(boot.StepUntil(() => Text(boot, "InformationStateMachine/info_banner_manager_/info_title_") == "新イベント開催のお知らせ"));

				info.pushBack();
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.HomeMenu));
				GameServer.Request read = boot.Server.Requests.Single(r => r.Method == "POST" && r.Path == "api/information");
				string[] ids = ((string)LitJson.JsonMapper.ToObject(read.Body)["reads"]).Split(',');
				Assert.Contains("1", ids);
				Assert.DoesNotContain("2", ids);
				Assert.Empty(Errors(boot));
			}
		}

		/// <summary>Job 53: the daily missions are listed; accepting a cleared one asks for its reward and shows what came; the special tab lists its own.</summary>
		[Fact]
		public void MissionAcceptShowsTheRewardsAndTabsFilter()
		{
			using (GameBoot boot = new GameBoot())
			{
				Open(boot, SceneName.Mission);
				Transform list = boot.Find("MissionMain/mission_window_/container_").transform;
				Assert.True(boot.StepUntil(() => list.childCount == 2));
				Mission.MissionItem cleared = list.GetComponentsInChildren<Mission.MissionItem>().Single(i => i.transform.Find("accept_status_text_").GetComponent<UILabel>().text == "受け取る");

				cleared.transform.Find("accept_button_").gameObject.SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => Text(boot, "MissionMain/accept_window_/container_/main_text_").Contains("ミッションを1個クリアしました！")));
				Assert.Contains("スタミナドリンク×2", Text(boot, "MissionMain/accept_window_/container_/main_text_"));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/mission/acquisition/0/1");

				boot.Find("MissionMain/accept_window_/close_button").SendMessage("OnClick");
				Assert.True(boot.StepUntil(() => list.GetComponentsInChildren<Mission.MissionItem>().Count(i => i.transform.Find("accept_status_text_").GetComponent<UILabel>().text == "受け取り済") == 1));

				boot.Find("MissionMain/mission_window_/special_tab").SendMessage("OnClick");
				Assert.Equal(3, list.GetComponentsInChildren<Mission.MissionItem>().Length);
				Assert.Empty(Errors(boot));
			}
		}

		/// <summary>Job 58: the items are listed; selling two of one asks the server with the count and lists again; an unsellable one says so.</summary>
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
				Assert.Empty(Errors(boot));
			}
		}
	}
}
