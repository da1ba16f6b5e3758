using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The story player: a story script and its message file, downloaded from the server stand-in as the game downloads its
	/// resources, play in the Adventure scene that AppSceneManager loads with an AdventureData as its callers give it (the script
	/// and the scene to go on to): the lines show one tap after another, the choice shows, picking it ends the story and the
	/// scene comes back.
	/// </summary>
	public class AdventureTests
	{
		const string kMessage = "AdventureScene/adventure_system_/message_ctrl_/ui_bottom_/Message(Clone)";
		const string kNext = kMessage + "/body_/scale_anime_/next_";
		const string kChoice = "AdventureScene/adventure_system_/message_ctrl_/ui_center_/MessageChoice(Clone)/choice_window_/_ChoiceWindow";

		[Fact]
		public void StoryPlaysItsLinesAndChoiceThenTheSceneComesBack()
		{
			using (GameBoot boot = new GameBoot())
			{
				Assert.True(boot.StepUntil(() => boot.Find("TitleStateControl") != null));
				int downloaded = 0;
				foreach (string file in new[] { "event_start_001.lua", "event_start_001_msg.txt" })
				{
					ResourceData data = new ResourceData();
					data.name = System.IO.Path.GetFileNameWithoutExtension(file);
					data.url = "adv/" + file;
					data.type = ResourceType.Common;
					GameSystem.instance.download_manager.Download(data, error => { Assert.Null(error); downloaded++; });
				}
				Assert.True(boot.StepUntil(() => downloaded == 2));
				int errors = boot.Errors.Count;

				Adventure.AdventureData adventure = new Adventure.AdventureData();
				adventure.script_name = "event_start_001";
				adventure.next_scene_name = SceneName.Title;
				Adventure.AdventureSystem.adventure_data = adventure;
				GameSystem.instance.scene_manager.NextScene(SceneName.Adventure);

				Assert.True(boot.StepUntil(() => boot.Find(kNext) != null));
				Assert.EndsWith("学園のどこかにお宝が隠されているという噂を聞いたか?", Text(boot, kMessage + "/body_/scale_anime_/label_message_"));
				Assert.Equal("ユリス", Text(boot, kMessage + "/body_/scale_anime_/name_plate_/label_name_plate_"));
				Tap(boot, kMessage + "/screen_button_");
				Assert.True(boot.StepUntil(() => boot.Find(kNext) != null && Text(boot, kMessage + "/body_/scale_anime_/label_message_") == "……地図の切れ端なら、図書館で見つけた。"));
				Assert.Equal("紗夜", Text(boot, kMessage + "/body_/scale_anime_/name_plate_/label_name_plate_"));
				Assert.Null(boot.Find(kChoice));

				Tap(boot, kMessage + "/screen_button_");
				Assert.True(boot.StepUntil(() => Text(boot, kMessage + "/body_/scale_anime_/label_message_") == "どうする?一緒に探しに行くか?" && Enabled(boot, kChoice + "/_ButtonARoot/_ButtonA")));
				Assert.Equal("行こう!", Text(boot, kChoice + "/_ButtonARoot/_ButtonA/_LabelA"));
				Assert.Equal("また今度にしよう", Text(boot, kChoice + "/_ButtonBRoot/_ButtonB/_LabelB"));
				Tap(boot, kChoice + "/_ButtonARoot/_ButtonA");
				Assert.True(boot.StepUntil(() => boot.Find(kNext) != null && Text(boot, kMessage + "/body_/scale_anime_/label_message_") == "よし、まずは図書館から調べるぞ。"));
				Assert.Null(boot.Find(kChoice));

				Tap(boot, kMessage + "/screen_button_");
				Assert.True(boot.StepUntil(() => boot.Find("AdventureScene") == null && boot.Find("TitleStateControl") != null));
				Assert.Equal(SceneName.Title, GameSystem.instance.scene_manager.current);
				Assert.Equal(errors, boot.Errors.Count);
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
