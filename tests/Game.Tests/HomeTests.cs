using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The home menu, reached as a first start reaches it: the title's game start, the download, the event story (LoginBonus sends
	/// it to the Adventure), the notices it points at, and back from them to the home, whose operator notices are closed.
	/// </summary>
	public class HomeTests
	{
		const string kHome = "HomeMenuStateControl";
		const string kPopup = "GameSystem/SystemUI/CommonPopupWindow/_Root";
		const string kMessage = kHome + "/home_chara_manager_/message_player_/body_/scale_anime_";
		const string kMenuWindow = kHome + "/launcher_controller_/menu_window_";

		/// <summary>From the start to the home menu's main state.</summary>
		static void EnterHome(GameBoot boot)
		{
			Assert.True(boot.StepUntil(() => boot.Find("TitleStateControl/tos_window_") != null && GameSystem.instance.input_service.isInputEnable));
			boot.Find("TitleStateControl/tos_window_").SendMessage("OnClickButton");
			Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("TitleStateControl"), "TitleMainState") != null));
			boot.Find("TitleStateControl").SendMessage("pushGameStart");
			// the event story and the login bonus sheets: each line read a while, then on; the question answered; each reward taken
			const string kStory = "AdventureScene/adventure_system_/";
			const string kChoice = kStory + "message_ctrl_/ui_center_/MessageChoice(Clone)/choice_window_/_ChoiceWindow/_ButtonARoot/_ButtonA";
			const string kLine = kStory + "message_ctrl_/ui_bottom_/Message(Clone)/";
			const string kReward = kStory + "login_ctrl_/Login(Clone)/popup_/ok_button_";
			string line = null;
			float since = 0f;
			Assert.True(boot.StepUntil(() =>
			{
				string text = Text(boot, kLine + "body_/scale_anime_/label_message_");
				if (text != line)
				{
					line = text;
					since = Time.time;
				}
				if (Time.time - since > 3f)
				{
					if (boot.Find(kChoice) != null && boot.Find(kChoice).GetComponent<UIButton>().isEnabled)
					{
						Tap(boot, boot.Find(kChoice));
					}
					else if (boot.Find(kReward) != null)
					{
						Tap(boot, boot.Find(kReward));
					}
					else if (boot.Find(kLine + "body_/scale_anime_/next_") != null)
					{
						Tap(boot, boot.Find(kLine + "screen_button_"));
					}
					since = Time.time;
				}
				return GameBoot.Get(boot.Find("InformationStateMachine"), "InformationMainState") != null;
			}, 120));
			Tap(boot, boot.Find("InformationStateMachine/back_button"));
			// the operator's notices, each closed with OK
			Assert.True(boot.StepUntil(() =>
			{
				if (Popup(boot) != null)
				{
					TapPopup(boot, "OK");
				}
				return GameBoot.Get(boot.Find(kHome), "HomeMenuMainState") != null;
			}, 60));
		}

		/// <summary>A touch, as the Player's tap: NGUI's press, release and click, and the finger in Input for a frame.</summary>
		static void Tap(GameBoot boot, GameObject go)
		{
			Assert.NotNull(go);
			Input.touches = new[] { new Touch { phase = TouchPhase.Began, tapCount = 1 } };
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			EngineHost.Step();
			Input.touches = new Touch[0];
		}

		static void Tap(GameBoot boot, string path)
		{
			Assert.True(boot.StepUntil(() => boot.Find(path) != null && GameSystem.instance.input_service.isInputEnable), path);
			Tap(boot, boot.Find(path));
		}

		/// <summary>The open popup's body text, or null.</summary>
		static string Popup(GameBoot boot)
		{
			return GameSystem.instance.common_popup_window.IsOpen && GameSystem.instance.input_service.isInputEnable ? Text(boot, kPopup + "/Body") : null;
		}

		static void TapPopup(GameBoot boot, string button)
		{
			GameObject go = boot.Find(kPopup + "/Center/" + button) ?? boot.Find(kPopup + "/Left/" + button) ?? boot.Find(kPopup + "/Right/" + button);
			Tap(boot, go);
			boot.StepUntil(() => !GameSystem.instance.common_popup_window.IsOpen, 2);
		}

		static string Text(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		static bool Requested(GameBoot boot, string method, string path)
		{
			return boot.Server.Requests.Any(r => r.Method == method && r.Path == path);
		}

		/// <summary>Entering the home asks for the home data, the notices' time and list, the banners and the daily missions,
		/// marks the operator's notices read, and shows the counts (gifts, unread notices, cleared missions, friends, new partners),
		/// the user's parameters, the banners and the sale balloons.</summary>
		[Fact]
		public void HomeLoadsItsDataAndNotices()
		{
			using (GameBoot boot = new GameBoot())
			{
				EnterHome(boot);
				Assert.True(Requested(boot, "POST", "api/title/informationRemainingTime"));
				Assert.True(Requested(boot, "GET", "api/information"));
				Assert.True(Requested(boot, "GET", "api/title/homeBanner"));
				Assert.True(Requested(boot, "GET", "api/mission/dailyList"));
				string read = boot.Server.Requests.Last(r => r.Path == "api/popup").Body;
				Assert.True(read.Contains("1,2"), read);
				Assert.Equal("1", Text(boot, kHome + "/sub_menu_controller_/gift_/badge_/label_"));
				Assert.Equal("1", Text(boot, kHome + "/sub_menu_controller_/information_/badge_/label_"));
				Assert.Equal("1", Text(boot, kHome + "/sub_menu_controller_/mission_/badge_/label_"));
				Assert.Equal("2", Text(boot, kMenuWindow + "/alert_friend_/label_"));
				Assert.Equal("1", Text(boot, kHome + "/launcher_controller_/party_/badge_/label_"));
				Assert.Equal("5", Text(boot, kHome + "/exp_/level_text_"));
				Assert.Equal("30", Text(boot, kHome + "/ap_/current_text_"));
				Assert.Equal(7, boot.Find(kHome + "/BannerArea/EventBanner/scroll_view_/banners").transform.childCount);
				Assert.Equal("セール開催中！", Text(boot, kHome + "/sub_announce_controller_/scroll_view_/balloons/AnnounceBalloon(Clone)/announce_label_"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>A touch on the partner (the first character of the home data) has her say one of her home lines (her master
		/// data's alphabet name picks her message files) under her master name; a finger held on her strokes her: her stroke line, then
		/// the greeting (api/greeting/{id}) grants bond points, shown in a popup.</summary>
		[Fact]
		public void TouchingAndStrokingThePartner()
		{
			using (GameBoot boot = new GameBoot())
			{
				EnterHome(boot);
				var partner = GameSystem.instance.master_data_service.masterCharacters[GameSystem.instance.user_parameter_.partner_.characterId];
				GameObject chara = boot.Find(kHome + "/home_chara_manager_/parent_trans_/" + partner.alphabetName);
				Tap(boot, chara);
				Assert.True(boot.StepUntil(() => !string.IsNullOrEmpty(Text(boot, kMessage + "/label_message_"))));
				Assert.Equal(partner.characterFirstName, Text(boot, kMessage + "/name_plate_/label_name_plate_"));
				Assert.Contains(Text(boot, kMessage + "/label_message_"), new[] { "どうした、ハルト?何か用か?", "次の決闘に向けて準備は万全か?", "秋は鍛錬にちょうどいい季節だな。", "お宝探しの準備はできているか?" });

				Component player = GameBoot.Get(boot.Find(kHome + "/home_chara_manager_/message_player_"), "MessagePlayer");
				Assert.True(boot.StepUntil(() => !(bool)GameBoot.Value(player, "is_play")));
				Player.Program.Press(kHome + "/home_chara_manager_/parent_trans_/" + partner.alphabetName);
				string[] stroke_lines = { "む……悪くない、な。", "こ、子供扱いするな!" };
				Assert.True(boot.StepUntil(() => stroke_lines.Contains(Text(boot, kMessage + "/label_message_"))));
				Player.Program.Release();
				Assert.True(boot.StepUntil(() => Popup(boot) != null));
				Assert.True(Requested(boot, "GET", "api/greeting/" + partner.characterId));
				Component reward = Object.FindObjectOfType<HomeMenu.HomeGreetingRewardItem>();
				Assert.Equal("『絆』を10pt入手しました！", ((UILabel)GameBoot.Value(reward, "label_")).text);
				TapPopup(boot, "OK");
				Assert.Contains(partner.characterId, (System.Collections.Generic.List<int>)GameBoot.Value(GameBoot.Get(boot.Find(kHome), "HomeMenuStateControl"), "greeting_character_id_list"));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The launcher's menu button opens the other-window menu; its back-to-title button asks first, and OK goes to
		/// Title (the other buttons go to their scenes through AppSceneManager the same way).</summary>
		[Fact]
		public void MenuGoesBackToTitleAfterConfirming()
		{
			using (GameBoot boot = new GameBoot())
			{
				EnterHome(boot);
				Tap(boot, kHome + "/launcher_controller_/menu_");
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kHome), "HomeMenuWindowState") != null));
				Tap(boot, kMenuWindow + "/BackTitle");
				Assert.True(boot.StepUntil(() => Popup(boot) == "タイトルへ戻ります。\nよろしいですか？"));
				Assert.Equal(SceneName.HomeMenu, GameSystem.instance.scene_manager.current);
				TapPopup(boot, "OK");
				Assert.True(boot.StepUntil(() => boot.Find("TitleStateControl") != null));
				Assert.Equal(SceneName.Title, GameSystem.instance.scene_manager.current);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>Left alone a while, the home hides its menus (the view state), where a button does nothing; a touch brings them
		/// back, and the same button then goes to its scene (the sub menu's gift button to Gift).</summary>
		[Fact]
		public void IdleHomeHidesItsMenusUntilATouch()
		{
			using (GameBoot boot = new GameBoot())
			{
				EnterHome(boot);
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kHome), "HomeMenuViewState") != null));
				Tap(boot, kHome + "/sub_menu_controller_/gift_");
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kHome), "HomeMenuMainState") != null));
				Assert.Equal(SceneName.HomeMenu, GameSystem.instance.scene_manager.current);
				Tap(boot, kHome + "/sub_menu_controller_/gift_");
				Assert.True(boot.StepUntil(() => boot.Find("GiftManager") != null));
				Assert.Equal(SceneName.Gift, GameSystem.instance.scene_manager.current);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>An unseen event banner tells the server it was shown (showHomeBanner) and its intro page's event message
		/// was read (showEventMessage); the intro page (TutorialImageView) shows, and its OK goes on to the event's scene (TreasureChest
		/// for event 1, a new treasure event).</summary>
		[Fact]
		public void EventBannerGoesThroughItsIntroToTheEvent()
		{
			using (GameBoot boot = new GameBoot())
			{
				EnterHome(boot);
				Tap(boot, kHome + "/BannerArea/EventBanner/scroll_view_/banners/EventBannerItem_03/trigger_");
				Assert.True(boot.StepUntil(() => boot.Find("TutorialImageView") != null));
				Assert.True(Requested(boot, "GET", "api/title/showHomeBanner/4"));
				Assert.True(Requested(boot, "GET", "api/title/showEventMessage/1"));
				Assert.Equal("tutorial_treasure_001", GameSystem.instance.scene_manager.GetParameter<string>());
				object image = GameBoot.Value(GameBoot.Get(boot.Find("TutorialImageView"), "TutorialImageView"), "image_");
				Assert.True(boot.StepUntil(() => (bool)GameBoot.Value(image, "isReady")));
				Tap(boot, "TutorialImageView/ok_button_");
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.TreasureChest));
				Assert.Equal(1, GameSystem.instance.scene_manager.GetParameter<TreasureChest.SceneParameter>().event_id_);
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The options window, opened from the other-window menu, keeps a changed volume in PlayerPrefs on OK.</summary>
		[Fact]
		public void OptionsKeepTheirValues()
		{
			using (GameBoot boot = new GameBoot())
			{
				EnterHome(boot);
				Tap(boot, kHome + "/launcher_controller_/menu_");
				Tap(boot, kMenuWindow + "/Option");
				Assert.True(boot.StepUntil(() => boot.Find(kMenuWindow + "/option_") != null));
				Tap(boot, kMenuWindow + "/option_/BGM2");
				Tap(boot, kMenuWindow + "/option_/OK");
				Assert.True(boot.StepUntil(() => boot.Find(kMenuWindow + "/option_") == null));
				Assert.Equal(0.4f, PlayerPrefs.GetFloat("option_bgm_volume", 1f));
				Assert.Equal(1f, PlayerPrefs.GetFloat("option_se_volume", 1f));
				Assert.Empty(boot.Errors);
			}
		}

		/// <summary>The data backup, after its explanation, shows the inherit ID the server issued; the password typed into the
		/// keyboard is sent (update/passWord) and the ID and password are shown.</summary>
		[Fact]
		public void BackupIssuesAnIdAndSetsThePassword()
		{
			using (GameBoot boot = new GameBoot())
			{
				EnterHome(boot);
				const string kInherit = kMenuWindow + "/inherit_window_/content_";
				Tap(boot, kHome + "/launcher_controller_/menu_");
				Tap(boot, kMenuWindow + "/Backup");
				Assert.True(boot.StepUntil(() => Popup(boot) != null && Popup(boot).Contains("引継ぎIDとパスワード")));
				TapPopup(boot, "OK");
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find(kMenuWindow + "/inherit_window_"), "InheritMainState") != null));
				Assert.Equal("HK7Q2M9X", Text(boot, kInherit + "/inheritId_"));
				Assert.False(boot.Find(kInherit + "/ok_button_").GetComponent<UIButton>().isEnabled);
				Tap(boot, kInherit + "/password_");
				boot.Find(kMenuWindow + "/inherit_window_/keyboard_").SendMessage("OnKeyboardResult", "abc123");
				Assert.Equal("abc123", Text(boot, kInherit + "/password_/password_label_"));
				Tap(boot, kInherit + "/ok_button_");
				Assert.True(boot.StepUntil(() => Popup(boot) == "引継ぎIDとパスワードを設定しました。引継ぎID：HK7Q2M9X パスワード：abc123"));
				Assert.True(Requested(boot, "GET", "api/inheriting/issue"));
				Assert.True(Requested(boot, "GET", "api/inheriting/update/passWord/abc123"));
				Assert.Empty(boot.Errors);
			}
		}
	}
}
