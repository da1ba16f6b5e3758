using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The home menu, reached as a first start reaches it: the title's game start, the download, the event story (LoginBonus sends
	/// it to the Adventure), the notices it points at, and back from them to the home.
	/// </summary>
	public class HomeTests
	{
		const string kHome = "HomeMenuStateControl";
		const string kPopupOK = "GameSystem/SystemUI/CommonPopupWindow/Center/OK";
		const string kMessage = kHome + "/home_chara_manager_/message_player_/body_/scale_anime_";

		/// <summary>From the start to the home menu's main state.</summary>
		static void EnterHome(GameBoot boot)
		{
			Assert.True(boot.StepUntil(() => boot.Find("TitleStateControl/tos_window_") != null && GameSystem.instance.input_service.isInputEnable));
			boot.Find("TitleStateControl/tos_window_").SendMessage("OnClickButton");
			Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("TitleStateControl"), "TitleMainState") != null));
			boot.Find("TitleStateControl").SendMessage("pushGameStart");
			const string kStory = "AdventureScene/adventure_system_/message_ctrl_/";
			Assert.True(boot.StepUntil(() =>
			{
				GameObject choice = boot.Find(kStory + "ui_center_/MessageChoice(Clone)/choice_window_/_ChoiceWindow/_ButtonARoot/_ButtonA");
				GameObject screen = boot.Find(kStory + "ui_bottom_/Message(Clone)/screen_button_");
				if (choice != null)
				{
					if (choice.GetComponent<UIButton>().isEnabled)
					{
						boot.StepUntil(() => false, 1);
						Tap(choice);
					}
				}
				else if (screen != null && boot.Find(kStory + "ui_bottom_/Message(Clone)/body_/scale_anime_/next_") != null)
				{
					// read the line first: a question opens its choice a moment after
					boot.StepUntil(() => boot.Find(kStory + "ui_center_/MessageChoice(Clone)/choice_window_/_ChoiceWindow") != null, 1);
					if (boot.Find(kStory + "ui_center_/MessageChoice(Clone)/choice_window_/_ChoiceWindow") != null)
					{
						return false;
					}
					Tap(screen);
					boot.StepUntil(() => boot.Find(kStory + "ui_bottom_/Message(Clone)/body_/scale_anime_/next_") == null);
				}
				return GameBoot.Get(boot.Find("InformationStateMachine"), "InformationMainState") != null;
			}, 90), GameSystem.instance.scene_manager.current.ToString() + " choice " + (boot.Find(kStory + "ui_center_/MessageChoice(Clone)/choice_window_/_ChoiceWindow/_ButtonARoot/_ButtonA") != null) + " screen " + (boot.Find(kStory + "ui_bottom_/Message(Clone)/screen_button_") != null) + " next " + (boot.Find(kStory + "ui_bottom_/Message(Clone)/body_/scale_anime_/next_") != null) + " " + Text(boot, kStory + "ui_bottom_/Message(Clone)/body_/scale_anime_/label_message_"));
			Tap(boot.Find("InformationStateMachine/back_button"));
			// the operator's notices, each closed with OK
			Assert.True(boot.StepUntil(() =>
			{
				if (GameSystem.instance.common_popup_window.IsOpen && boot.Find(kPopupOK) != null && GameSystem.instance.input_service.isInputEnable)
				{
					Tap(boot.Find(kPopupOK));
					boot.StepUntil(() => !GameSystem.instance.common_popup_window.IsOpen, 2);
				}
				return GameBoot.Get(boot.Find(kHome), "HomeMenuMainState") != null;
			}, 60));
		}

		static void Tap(GameObject go)
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		static string Text(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		static void Dump(Transform t, int depth, System.Text.StringBuilder sb)
		{
			sb.Append(' ', depth * 2).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (off)");
			UILabel l = t.GetComponent<UILabel>();
			if (l != null) sb.Append(" \"").Append(l.text).Append('"');
			sb.Append('\n');
			if (depth > 3) return;
			for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), depth + 1, sb);
		}

		[Fact]
		public void Scratch()
		{
			using (GameBoot boot = new GameBoot())
			{
				EnterHome(boot);
				boot.StepUntil(() => false, 8);
				System.Console.WriteLine(string.Join("\n", boot.Errors));
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				Dump(GameObject.Find("HomeMenuStateControl").transform, 0, sb);
				System.Console.WriteLine(sb.ToString());
				Assert.Empty(boot.Errors);
			}
		}
	}
}
