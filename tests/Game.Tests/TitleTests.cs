using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The title's jobs (terms, returning accounts, cache clear, inherit), the download and the login bonus on the way from the game
	/// start, and the tutorial that the title starts for a player who has not finished it: through the title's own state machine
	/// and windows, against the server stand-in.
	/// </summary>
	public class TitleTests
	{
		const string kTitle = "TitleStateControl";
		const string kMessage = "AdventureScene/adventure_system_/message_ctrl_/ui_bottom_/Message(Clone)";
		const string kLabel = kMessage + "/body_/scale_anime_/label_message_";
		const string kLogin = "AdventureScene/adventure_system_/login_ctrl_/Login(Clone)";
		const string kTraining = "TrainingSelect/_Root/";

		/// <summary>The terms' link shows the terms page; closing it shows the terms again; agreeing saves their version.</summary>
		[Fact]
		public void TermsLinkShowsTheTermsPageThenAgreeingSavesTheVersion()
		{
			using (GameBoot boot = new GameBoot())
			{
				Assert.True(boot.StepUntil(() => boot.Find(kTitle + "/tos_window_") != null && GameSystem.instance.input_service.isInputEnable));
				Tap(boot, kTitle + "/tos_window_/label_click_");
				Assert.True(boot.StepUntil(() => GameSystem.instance.webview_window.gameObject.activeSelf));
				Assert.Equal(WebClient.WebViewURL.TOS_URL, GameSystem.instance.webview_window.GetComponentInChildren<UniWebView>().url);
				Assert.Null(boot.Find(kTitle + "/tos_window_"));

				GameSystem.instance.webview_window.OnClickButton();
				Assert.True(boot.StepUntil(() => boot.Find(kTitle + "/tos_window_") != null && GameSystem.instance.input_service.isInputEnable));
				Assert.Equal("0", PlayerPrefs.GetString("tosVersion", "0"));
				Tap(boot, kTitle + "/tos_window_/agree_button_");
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
				Assert.Equal("1", PlayerPrefs.GetString("tosVersion"));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/login/checkServer");
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>On the device both accounts were played on, the player picks the second and confirms: its device id is
		/// updated, its UUID kept and its id shown.</summary>
		[Fact]
		public void ReturningDeviceWithTwoAccountsTakesThePickedOne()
		{
			using (GameBoot boot = new GameBoot())
			{
				PlayerPrefs.SetString("BackupID", "device-0001");
				PlayerPrefs.SetString("UUID", "00000000-0000-0000-0000-000000000001");
				AgreeTerms(boot);

				Assert.True(boot.StepUntil(() => boot.Find(kTitle + "/select_window_") != null && GameSystem.instance.input_service.isInputEnable));
				Assert.Equal("ユウキ", Text(boot, kTitle + "/select_window_/user_button_2/name_"));
				Tap(boot, kTitle + "/select_window_/user_button_2/button_");
				Assert.Equal("Lv.2 ユウキ\nでよろしいですか？", PressPopup(boot, CommonPopUpWindow.ButtonType.OK));

				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
				Assert.Equal("ID:100000002", Text(boot, kTitle + "/user_id_label_"));
				Assert.Equal("00000000-0000-0000-0000-000000000002", PlayerPrefs.GetString("UUID"));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/login/updatedeviceid/00000000-0000-0000-0000-000000000002/device-0001");
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/login/signature"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The start after an inherit: the inherited UUID finds the account this device made and the inherited one;
		/// Cancel on the confirm lists them again, and the inherited one keeps its UUID on this device (updateUuid) and shows its id.</summary>
		[Fact]
		public void StartAfterAnInheritListsBothAccountsAndTakesThePickedOne()
		{
			using (GameBoot boot = new GameBoot(true))
			{
				PlayerPrefs.SetString("UUID", "00000000-0000-0000-0000-000000000002");
				AgreeTerms(boot);

				Assert.True(boot.StepUntil(() => boot.Find(kTitle + "/select_window_") != null && GameSystem.instance.input_service.isInputEnable));
				Assert.Equal("ハルト", Text(boot, kTitle + "/select_window_/user_button_1/name_"));
				Tap(boot, kTitle + "/select_window_/user_button_1/button_");
				Assert.Equal("Lv.5 ハルト\nでよろしいですか？", PressPopup(boot, CommonPopUpWindow.ButtonType.Cancel));
				Assert.True(boot.StepUntil(() => boot.Find(kTitle + "/select_window_") != null && GameSystem.instance.input_service.isInputEnable));
				Tap(boot, kTitle + "/select_window_/user_button_2/button_");
				PressPopup(boot, CommonPopUpWindow.ButtonType.OK);

				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
				Assert.Equal("ID:100000002", Text(boot, kTitle + "/user_id_label_"));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/login/updateUuid/00000000-0000-0000-0000-000000000002/" + GameSystem.instance.deviceId);
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/login/updatedeviceid"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>A server in maintenance answers the start with code 9010: the maintenance window shows the message; its
		/// support button asks, then opens the FAQ; its title button starts the title again.</summary>
		[Fact]
		public void MaintenanceShowsItsWindowWhoseButtonsOpenTheFaqAndTheTitle()
		{
			const string kWindow = "GameSystem/SystemUI/MaintenanceWindow";
			using (GameBoot boot = new GameBoot())
			{
				boot.Server.Maintenance = true;
				Assert.True(boot.StepUntil(() => boot.Find(kWindow + "/content_") != null && GameSystem.instance.input_service.isInputEnable));
				Assert.Contains("ただいまメンテナンス中です。", Text(boot, kWindow + "/message_"));
				Assert.Contains("お問い合わせコード:09010", Text(boot, kWindow + "/message_"));

				TextWriter console = Console.Out;
				StringWriter output = new StringWriter();
				Console.SetOut(output);
				Tap(boot, kWindow + "/content_/support_button_");
				Assert.Equal("ブラウザを開きます。\nよろしいですか？", PressPopup(boot, CommonPopUpWindow.ButtonType.OK));
				Console.SetOut(console);
				Assert.Contains("[OpenURL] http://faq.example/contact/faq_list/1775", output.ToString());

				Tap(boot, kWindow + "/content_/title_button_");
				Assert.True(boot.StepUntil(() => boot.Server.Requests.Count(r => r.Path == "api/login/checkServer") == 2));
				Assert.Equal(SceneName.Title, GameSystem.instance.scene_manager.current);
			}
		}

		/// <summary>The cache clear asks first, then sets the master version back to 0 and forgets the downloaded resources.</summary>
		[Fact]
		public void CacheClearResetsTheMasterVersionAndTheResources()
		{
			using (GameBoot boot = new GameBoot())
			{
				AgreeTerms(boot);
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
				GameSystem.instance.SetMasterVersion("1", true);

				Tap(boot, kTitle + "/cash_clear_button_");
				Assert.Equal("キャッシュクリアキャッシュをクリアします。よろしいですか？", PressPopup(boot, CommonPopUpWindow.ButtonType.OK));
				Assert.Equal("キャッシュクリアしました。", PressPopup(boot, CommonPopUpWindow.ButtonType.OK));
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
				Assert.Equal("0", GameSystem.instance.masterVersion);
				Assert.Equal("0", PlayerPrefs.GetString("masterVersion"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The inherit id and password typed on the keyboard are checked, the account's name confirmed, and the
		/// inherit takes its UUID.</summary>
		[Fact]
		public void InheritTakesTheAccountOfTheIdAndPassword()
		{
			using (GameBoot boot = new GameBoot())
			{
				AgreeTerms(boot);
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
				Tap(boot, kTitle + "/handover_button_");
				Assert.True(boot.StepUntil(() => boot.Find(kTitle + "/inherit_window_/content_") != null && GameSystem.instance.input_service.isInputEnable));
				Assert.False(boot.Find(kTitle + "/inherit_window_/content_/ok_button_").GetComponent<UIButton>().isEnabled);

				Tap(boot, kTitle + "/inherit_window_/content_/id_button_");
				boot.Find(kTitle + "/inherit_window_/keyboard_").SendMessage("OnKeyboardResult", "A1B2C3D4");
				Tap(boot, kTitle + "/inherit_window_/content_/password_button_");
				boot.Find(kTitle + "/inherit_window_/keyboard_").SendMessage("OnKeyboardResult", "pass1234");
				Assert.Equal("********", Text(boot, kTitle + "/inherit_window_/content_/password_button_/label_"));
				Tap(boot, kTitle + "/inherit_window_/content_/ok_button_");

				Assert.Equal("このユーザーのデータを引き継ぎます。\n\nユウキ", PressPopup(boot, CommonPopUpWindow.ButtonType.OK));
				Assert.Equal("引継ぎに成功しました。", PressPopup(boot, CommonPopUpWindow.ButtonType.OK));
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
				Assert.Equal("00000000-0000-0000-0000-000000000002", PlayerPrefs.GetString("UUID"));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/inheriting/exec/A1B2C3D4/pass1234");
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>An inherit id and password the server does not know: the error shows and the window opens again, the UUID stays.</summary>
		[Fact]
		public void InheritWithAnUnknownPasswordShowsTheErrorAndOpensTheWindowAgain()
		{
			using (GameBoot boot = new GameBoot())
			{
				AgreeTerms(boot);
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
				string uuid = PlayerPrefs.GetString("UUID");
				Tap(boot, kTitle + "/handover_button_");
				Assert.True(boot.StepUntil(() => boot.Find(kTitle + "/inherit_window_/content_") != null && GameSystem.instance.input_service.isInputEnable));
				Tap(boot, kTitle + "/inherit_window_/content_/id_button_");
				boot.Find(kTitle + "/inherit_window_/keyboard_").SendMessage("OnKeyboardResult", "A1B2C3D4");
				Tap(boot, kTitle + "/inherit_window_/content_/password_button_");
				boot.Find(kTitle + "/inherit_window_/keyboard_").SendMessage("OnKeyboardResult", "wrong999");
				Tap(boot, kTitle + "/inherit_window_/content_/ok_button_");

				Assert.Contains("お問い合わせコード:00404", PressPopup(boot, CommonPopUpWindow.ButtonType.OK));
				Assert.True(boot.StepUntil(() => boot.Find(kTitle + "/inherit_window_/content_") != null && GameSystem.instance.input_service.isInputEnable));
				Assert.Equal(uuid, PlayerPrefs.GetString("UUID"));
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path.StartsWith("api/inheriting/exec"));
			}
		}

		/// <summary>A first start downloads every resource with its count shown while the tips turn, then goes on to LoginBonus.</summary>
		[Fact]
		public void DownloadFetchesEveryResourceWhileTheTipsTurn()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartGame(boot);
				Assert.True(boot.StepUntil(() => boot.Find("DownloadScene/scroll_view_/tips_grid_") != null, 60));
				Transform tips = boot.Find("DownloadScene/scroll_view_/tips_grid_").transform;
				Assert.Equal(3, tips.childCount);
				UICenterOnChild center = tips.GetComponent<UICenterOnChild>();
				Func<int, string> title = i => tips.GetChild(i).Find("title_").GetComponent<UILabel>().text;
				Assert.Equal(new[] { "ユリス", "星導館学園", "煌式武装" }, new[] { title(0), title(1), title(2) });
				Tap(boot, "DownloadScene/right_button_");
				Assert.Same(tips.GetChild(1).gameObject, center.centeredObject);
				Assert.Equal("星導館学園", title(1));
				Tap(boot, "DownloadScene/left_button_");
				Tap(boot, "DownloadScene/left_button_");
				Assert.Same(tips.GetChild(2).gameObject, center.centeredObject);
				Assert.Equal("煌式武装", title(2));

				int total = GameSystem.instance.master_data_service.resources.GetMasterData().Count;
				Assert.True(boot.StepUntil(() => boot.Find("DownloadScene") == null || Text(boot, "DownloadScene/download_count_") == total + "/" + total));
				Assert.Equal(total + "/" + total, Text(boot, "DownloadScene/download_count_"));
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.LoginBonus));
				Assert.Equal(total, boot.Server.Requests.Count(r => r.Path.StartsWith("resource/")));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>After the unseen event story, each login bonus sheet (the daily one, then the campaign's) plays as a story
		/// on its own sheet: today's stamp, then the reward pops up (not before: no OK until then), OK shows tomorrow's; when the sheets
		/// are done the notice of the event opens.</summary>
		[Fact]
		public void LoginBonusSheetsPlayInTurnThenTheEventNotice()
		{
			using (GameBoot boot = new GameBoot())
			{
				StartGame(boot);
				Assert.True(Advance(boot, () => boot.Find(kLogin) != null, 90));
				Assert.Equal(0f, boot.Find(kLogin + "/popup_").transform.lossyScale.x);
				Assert.Equal("ログインボーナス", Text(boot, kLogin + "/LoginSheet(Clone)/titleLabel"));
				Transform days = boot.Find(kLogin + "/LoginSheet(Clone)/loginItemList").transform;
				Assert.Equal(7, days.childCount);
				Assert.Equal("3日目", days.GetChild(2).Find("day").GetComponent<UILabel>().text);
				Assert.True(boot.StepUntil(() => days.GetChild(2).Find("getStanp").gameObject.activeSelf));
				Assert.False(days.GetChild(3).Find("getStanp").gameObject.activeSelf);
				Assert.Equal("スタミナドリンク×2", Text(boot, kLogin + "/popup_/label_"));
				Assert.Equal("来たな。今日のログインボーナスだ、受け取ってくれ。", Text(boot, kLabel));

				// the screen waits for the sheet: the stamp, then OK on today's reward shows tomorrow's
				WaitSeconds(boot, 2.5f);
				Tap(boot, kMessage + "/screen_button_");
				WaitSeconds(boot, 0.5f);
				Assert.Equal("来たな。今日のログインボーナスだ、受け取ってくれ。", Text(boot, kLabel));
				Tap(boot, kLogin + "/popup_/ok_button_");
				Assert.True(boot.StepUntil(() => Text(boot, kLabel) == "明日はこれを用意しておく。"));
				Assert.Equal("紅蓮のドレス×1", Text(boot, kLogin + "/popup_/label_"));
				Tap(boot, kLogin + "/popup_/ok_button_");

				Assert.True(Advance(boot, () => Text(boot, kLogin + "/LoginSheet(Clone)/titleLabel") == "秋のログインキャンペーン", 60));
				Assert.True(boot.StepUntil(() => boot.Find(kLogin + "/popup_").transform.lossyScale.x == 1));
				Tap(boot, kLogin + "/popup_/ok_button_");
				Assert.True(boot.StepUntil(() => Text(boot, kLabel) == "明日はこれ。忘れずに来て。"));
				Tap(boot, kLogin + "/popup_/ok_button_");
				Assert.True(Advance(boot, () => GameSystem.instance.scene_manager.current == SceneName.Information, 60));
				Assert.Equal(1, GameSystem.instance.scene_manager.GetParameter<int>());
				Assert.Empty(LoginBonus.LoginBonusParam.LoginBonus);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>A brand-new account plays the tutorial chain: the download with the voice, the opening, the name, the
		/// tutorial quest with the guide, the first battle, the tutorial home whose guided steps (a present, the equipment) lead to
		/// the team edit and the second battle; each stage is saved with api/tutorial, the rest of the resources come down, then the
		/// ordinary home (which opens the notices).</summary>
		[Fact]
		public void NewAccountPlaysTheTutorialChainToTheHome()
		{
			using (GameBoot boot = new GameBoot(true))
			{
				StartGame(boot);
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.TutorialDownload, 60));
				Assert.StartsWith("チュートリアルの音声データをダウンロードしますか？", PressPopup(boot, CommonPopUpWindow.ButtonType.OK));
				Assert.True(boot.StepUntil(() => boot.Find("TutorialDownload/next_button_") != null));
				Assert.Contains(boot.Server.Requests, r => r.Path == "resource/voice/tutorial_voice.acb");
				Assert.DoesNotContain(boot.Server.Requests, r => r.Path == "resource/adv/event_start_001.lua");
				Tap(boot, "TutorialDownload/next_button_");
				Assert.True(boot.StepUntil(() => Text(boot, kLabel) == "ようこそ、星導館学園へ。今日からここがきみの学び舎だ。", 30));
				Assert.True(Advance(boot, () => GameSystem.instance.scene_manager.current == SceneName.TutorialInputName, 30));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/tutorial/1");
				Assert.True(boot.StepUntil(() => boot.Find("TutorialInputName/input_name_window_/name_button_") != null));
				Tap(boot, "TutorialInputName/input_name_window_/name_button_");
				boot.Find("TutorialInputName/input_name_window_/keyboard_").SendMessage("OnKeyboardResult", "ミナト");
				Tap(boot, "TutorialInputName/input_name_window_/ok_button_");
				PressPopup(boot, CommonPopUpWindow.ButtonType.OK);

				// the tutorial quest: a touch on the guide, her word, a touch again, then its story
				Assert.True(boot.StepUntil(() => boot.Find("QuestState/_TapCollider") != null, 30));
				Assert.Equal("女の子にタッチ！", Text(boot, "QuestState/_TapWindow"));
				Tap(boot, "QuestState/_TapCollider");
				Assert.True(boot.StepUntil(() => Text(boot, "QuestState/_MessagePlayer/body_/scale_anime_/name_plate_/label_name_plate_") == "クローディア"));
				Assert.True(boot.StepUntil(() => boot.Find("QuestState/_TapCollider") != null || TapIfThere(boot, "QuestState/_MessagePlayer/screen_button_"), 30));
				Tap(boot, "QuestState/_TapCollider");
				Assert.True(Advance(boot, () => GameSystem.instance.scene_manager.current == SceneName.Battle, 30));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/tutorial/3");

				// the first battle: each popup's OK to the result, Next; the tutorial home sends the player to the party
				Assert.True(boot.StepUntil(() => boot.Find("BattleScene/system_/ui_/next_") != null || OkIfOpen(boot), 60));
				Tap(boot, "BattleScene/system_/ui_/next_");
				Assert.True(boot.StepUntil(() => boot.Find("HomeMenuStateControl/launcher_controller_/tutorial_pointer_") != null, 30));
				Assert.Equal(4, GameSystem.instance.user_parameter_.user_data_.tutorialFlag);
				Tap(boot, "HomeMenuStateControl/launcher_controller_/party_");

				// the training scene's steps: character power, the guide, a present dropped on her and her thanks; the member list's back
				string select = kTraining + "TrainingSelectState(Clone)/";
				string guide = kTraining + "MemberListState(Clone)/_MemberListRoot/InfoWindow/_Grid/FaceIcon_2";
				string present = kTraining + "PresentState(Clone)";
				string talk = present + "/_PresentRoot/PresentGetWindow/_TalkWindowCtrl/_Player/screen_button_";
				Assert.True(boot.StepUntil(() => Enabled(boot, select + "_BottomButtonList/CharaPow"), 30));
				Tap(boot, select + "_BottomButtonList/CharaPow");
				Assert.True(boot.StepUntil(() => Enabled(boot, guide)));
				Tap(boot, guide);
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(present), "PresentDispState") != null || TapIfThere(boot, talk), 30));
				Player.Program.Drag(present + "/_GridList/_Grid/_IconData(Clone)", present + "/DropCollider");
				Assert.True(boot.StepUntil(() => Enabled(boot, kTraining + "MemberListState(Clone)/_MemberListRoot/Back") || TapIfThere(boot, talk) || OkIfOpen(boot), 30));
				Tap(boot, kTraining + "MemberListState(Clone)/_MemberListRoot/Back");

				// the equipment: the guide's team edit, a weapon and a costume dropped on her, OK; her word, then the second battle
				Assert.True(boot.StepUntil(() => Enabled(boot, select + "_UpperButtonList/Equip"), 30));
				Tap(boot, select + "_UpperButtonList/Equip");
				Assert.True(boot.StepUntil(() => Enabled(boot, guide)));
				Tap(boot, guide);
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("TeamEdit"), "TeamEditEquipMenuMainState") != null || TapIfThere(boot, "TeamEdit/Talk/screen_button_"), 30));
				DropEquipment(boot, 3002);
				Tap(boot, "TeamEdit/EquipMenu/CostumeTab");
				DropEquipment(boot, 3001);
				Assert.True(boot.StepUntil(() => Enabled(boot, "TeamEdit/EquipMenu/Buttons/OK")));
				Tap(boot, "TeamEdit/EquipMenu/Buttons/OK");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Battle || TapIfThere(boot, "TeamEdit/Talk/screen_button_"), 30));
				Assert.True(boot.StepUntil(() => boot.Find("BattleScene/system_/ui_/next_") != null || OkIfOpen(boot), 60));
				Tap(boot, "BattleScene/system_/ui_/next_");

				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Download, 30));
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/tutorial/100");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.Information, 60));
				Assert.Equal(SceneName.HomeMenu, GameSystem.instance.scene_manager.previous);
				Assert.Equal(100, GameSystem.instance.user_parameter_.user_data_.tutorialFlag);
				Assert.Contains(boot.Server.Requests, r => r.Path == "resource/adv/event_start_001.lua");
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>A player who saved the first step comes back at the name input (the tutorial download without the voice
		/// first); the typed name is confirmed and sent, and the step after it is saved.</summary>
		[Fact]
		public void TutorialResumesAtTheNameInputWhichSendsTheName()
		{
			using (GameBoot boot = new GameBoot())
			using (TutorialServer server = new TutorialServer(1))
			{
				StartGame(boot);
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.TutorialDownload, 60));
				PressPopup(boot, CommonPopUpWindow.ButtonType.Cancel);
				Assert.True(boot.StepUntil(() => boot.Find("TutorialDownload/next_button_") != null));
				Assert.DoesNotContain(server.Requests, r => r.Path == "resource/voice/tutorial_voice.acb");
				Tap(boot, "TutorialDownload/next_button_");

				Assert.True(boot.StepUntil(() => boot.Find("TutorialInputName/input_name_window_/name_button_") != null));
				Tap(boot, "TutorialInputName/input_name_window_/name_button_");
				boot.Find("TutorialInputName/input_name_window_/keyboard_").SendMessage("OnKeyboardResult", "ミナト");
				Tap(boot, "TutorialInputName/input_name_window_/ok_button_");
				Assert.Equal("[ ミナト ]\n\nこの名前で宜しいですか？", PressPopup(boot, CommonPopUpWindow.ButtonType.OK));

				Assert.True(boot.StepUntil(() => GameSystem.instance.user_parameter_.user_data_.tutorialFlag == 2));
				Assert.Contains(server.Requests, r => r.Path == "api/tutorial/2");
				Assert.Contains(server.Requests, r => r.Path == "api/users/update/user/name/ミナト");
				Assert.Equal("ミナト", GameSystem.instance.user_parameter_.user_data_.userName);
				Assert.Equal(2, GameSystem.instance.user_parameter_.user_data_.tutorialFlag);
			}
		}

		/// <summary>The image: the page-turn image shows once its asset is there, and OK goes on.</summary>
		[Fact]
		public void TutorialImageShowsAndOkGoesOn()
		{
			using (GameBoot boot = new GameBoot())
			{
				AgreeTerms(boot);
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
				GameSystem.instance.scene_manager.NextScene(SceneName.TutorialImageView, null, "tutorial_travel_001");
				Assert.True(boot.StepUntil(() => boot.Find("TutorialImageView/image_/ui_texture_") != null && boot.Find("TutorialImageView/image_/ui_texture_").GetComponent<UITexture>().mainTexture != null));
				Assert.Equal("tutorial_travel_001", boot.Find("TutorialImageView/image_/ui_texture_").GetComponent<UITexture>().mainTexture.name);

				Tap(boot, "TutorialImageView/ok_button_");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.HomeMenu));
			}
		}

		/// <summary>The server stand-in over a copy of its data in which the player stands at a step of the tutorial; the game points at it.</summary>
		sealed class TutorialServer : IDisposable
		{
			readonly string dir_ = Path.Combine(Path.GetTempPath(), "game-tests-tutorial-" + Guid.NewGuid().ToString("N"));
			readonly GameServer.Server server_;

			public TutorialServer(int step)
			{
				string data = Path.Combine(EngineHost.ProjectRoot, "stubs", "GameServer", "data");
				foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
				{
					string copy = Path.Combine(dir_, Path.GetRelativePath(data, file));
					Directory.CreateDirectory(Path.GetDirectoryName(copy));
					File.Copy(file, copy);
				}
				foreach (string home in Directory.GetFiles(Path.Combine(dir_, "api", "title"), "home*.json"))
				{
					File.WriteAllText(home, File.ReadAllText(home).Replace("\"tutorialFlag\": 100", "\"tutorialFlag\": " + step));
				}
				server_ = new GameServer.Server(dir_);
				server_.Start();
				WebClient.WebConfig.SERVER_PATH = server_.Url;
				WebClient.WebConfig.RESOURCE_PATH = server_.Url + "resource/";
				WebClient.WebConfig.HTML_PATH = server_.Url + "html/";
			}

			public IReadOnlyList<GameServer.Request> Requests
			{
				get { return server_.Requests; }
			}

			public void Dispose()
			{
				server_.Dispose();
				Directory.Delete(dir_, true);
			}
		}

		static void AgreeTerms(GameBoot boot)
		{
			Assert.True(boot.StepUntil(() => boot.Find(kTitle + "/tos_window_") != null && GameSystem.instance.input_service.isInputEnable));
			Tap(boot, kTitle + "/tos_window_/agree_button_");
		}

		/// <summary>A new player agrees to the terms and taps the title.</summary>
		static void StartGame(GameBoot boot)
		{
			AgreeTerms(boot);
			Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kTitle), "TitleMainState") != null));
			Tap(boot, kTitle + "/touch_screen_");
		}

		/// <summary>Plays a story on until the condition holds: one tap on the screen when a line ends with the next icon, the first
		/// choice when one shows and its line has been written out.</summary>
		static bool Advance(GameBoot boot, Func<bool> condition, double seconds)
		{
			const string choice = "AdventureScene/adventure_system_/message_ctrl_/ui_center_/MessageChoice(Clone)/choice_window_/_ChoiceWindow/_ButtonARoot/_ButtonA";
			bool tapped = false;
			string line = null;
			int still = 0;
			return boot.StepUntil(() =>
			{
				if (condition())
				{
					return true;
				}
				GameObject button = boot.Find(choice);
				bool next = boot.Find(kMessage + "/body_/scale_anime_/next_") != null;
				string text = Text(boot, kLabel);
				still = text == line ? still + 1 : 0;
				line = text;
				if (button != null && button.GetComponent<UIButton>().isEnabled && still > 10)
				{
					Tap(boot, choice);
				}
				else if (next && !tapped)
				{
					Tap(boot, kMessage + "/screen_button_");
				}
				tapped = next;
				return false;
			}, seconds);
		}

		/// <summary>The active button at that path takes taps.</summary>
		static bool Enabled(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			return go != null && go.GetComponent<UIButton>().isEnabled && GameSystem.instance.input_service.isInputEnable;
		}

		/// <summary>OK on the common popup when one is open (false: to go on waiting).</summary>
		static bool OkIfOpen(GameBoot boot)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			UIButton ok = ((List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == "OK");
			if (popup.IsOpen && ok.gameObject.activeInHierarchy && GameSystem.instance.input_service.isInputEnable)
			{
				ok.SendMessage("OnClick");
			}
			return false;
		}

		/// <summary>Team edit's item of that id, once listed, dragged onto the character.</summary>
		static void DropEquipment(GameBoot boot, int id)
		{
			int index = -1;
			Assert.True(boot.StepUntil(() => (index = Array.FindIndex(boot.Find("TeamEdit/EquipMenu/Lower/List/Grid").GetComponentsInChildren<TeamEdit.EquipMenu.EquipItem>(), i => i.equip_data.equip_id_ == id)) >= 0));
			Player.Program.Drag("TeamEdit/EquipMenu/Lower/List/Grid/EquipItem(Clone)#" + (index + 1), "TeamEdit/EquipMenu/DropCollider");
		}

		/// <summary>Taps the object if it is there (false: to go on waiting).</summary>
		static bool TapIfThere(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			if (go != null)
			{
				Tap(boot, path);
			}
			return false;
		}

		static void WaitSeconds(GameBoot boot, float seconds)
		{
			float end = Time.time + seconds;
			Assert.True(boot.StepUntil(() => Time.time >= end));
		}

		/// <summary>Presses a button of the common popup once it is open; the title and body it showed.</summary>
		static string PressPopup(GameBoot boot, CommonPopUpWindow.ButtonType button)
		{
			CommonPopUpWindow popup = GameSystem.instance.common_popup_window;
			List<UILabel> texts = (List<UILabel>)GameBoot.Value(popup, "_TextList");
			Assert.True(boot.StepUntil(() => popup.IsOpen && GameSystem.instance.input_service.isInputEnable));
			string text = texts[0].text + texts[1].text;
			((List<UIButton>)GameBoot.Value(popup, "_ButtonList")).Single(b => b.name == button.ToString()).SendMessage("OnClick");
			Assert.True(boot.StepUntil(() => !popup.IsOpen));
			return text;
		}

		static string Text(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		// a touch, as NGUI sends it
		static void Tap(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			Assert.True(go != null, path);
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
