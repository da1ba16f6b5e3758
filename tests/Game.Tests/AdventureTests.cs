using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The event story on the way from the start: the title's home data holds an unseen event story, so after the game start the
	/// first start downloads the resources (the story script and its message file among them) from the server stand-in and goes on
	/// to LoginBonus, which sends the story to the Adventure scene; its lines show one tap after another, the choice shows, picking
	/// it ends the story and LoginBonus, the scene that called it, comes back.
	/// </summary>
	public class AdventureTests
	{
		const string kMessage = "AdventureScene/adventure_system_/message_ctrl_/ui_bottom_/Message(Clone)";
		const string kLabel = kMessage + "/body_/scale_anime_/label_message_";
		const string kName = kMessage + "/body_/scale_anime_/name_plate_/label_name_plate_";
		const string kNext = kMessage + "/body_/scale_anime_/next_";
		const string kChoice = "AdventureScene/adventure_system_/message_ctrl_/ui_center_/MessageChoice(Clone)/choice_window_/_ChoiceWindow";

		[Fact]
		public void EventStoryPlaysOnTheWayFromTheStartAndReturns()
		{
			using (GameBoot boot = new GameBoot())
			{
				Assert.True(boot.StepUntil(() => boot.Find("TitleStateControl/tos_window_") != null && GameSystem.instance.input_service.isInputEnable));
				boot.Find("TitleStateControl/tos_window_").SendMessage("OnClickButton");
				Assert.True(boot.StepUntil(() => GameBoot.Get(boot.Find("TitleStateControl"), "TitleMainState") != null));
				boot.Find("TitleStateControl").SendMessage("pushGameStart");

				Assert.True(boot.StepUntil(() => boot.Find(kNext) != null, 60));
				Assert.Contains(boot.Server.Requests, r => r.Path == "resource/adv/event_start_001.lua");
				Assert.Equal("ハルト、学園のどこかにお宝が隠されているという噂を聞いたか?", Text(boot, kLabel));
				Assert.Equal("ユリス", Text(boot, kName));
				Tap(boot, kMessage + "/screen_button_");
				Assert.True(boot.StepUntil(() => boot.Find(kNext) != null && Text(boot, kLabel) == "……地図の切れ端なら、図書館で見つけた。"));
				Assert.Equal("紗夜", Text(boot, kName));
				Assert.Null(boot.Find(kChoice));

				Tap(boot, kMessage + "/screen_button_");
				Assert.True(boot.StepUntil(() => Text(boot, kLabel) == "どうする?一緒に探しに行くか?" && Enabled(boot, kChoice + "/_ButtonARoot/_ButtonA")));
				Assert.Equal("行こう!", Text(boot, kChoice + "/_ButtonARoot/_ButtonA/_LabelA"));
				Assert.Equal("また今度にしよう", Text(boot, kChoice + "/_ButtonBRoot/_ButtonB/_LabelB"));
				Tap(boot, kChoice + "/_ButtonARoot/_ButtonA");
				Assert.True(boot.StepUntil(() => boot.Find(kNext) != null && Text(boot, kLabel) == "よし、まずは図書館から調べるぞ。"));
				Assert.Null(boot.Find(kChoice));
				Assert.Empty(boot.Errors);

				Tap(boot, kMessage + "/screen_button_");
				Assert.True(boot.StepUntil(() => boot.Find("AdventureScene") == null && boot.Find("LoginBonusState") != null));
			}
		}

		static string Text(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			return go == null ? "" : go.GetComponent<UILabel>().text;
		}

		static bool Enabled(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			return go != null && go.GetComponent<UIButton>().isEnabled;
		}

		// a touch, as NGUI sends it
		static void Tap(GameBoot boot, string path)
		{
			GameObject go = boot.Find(path);
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
