using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The menus reached from the home menu (notices, missions, gifts, episodes, profile, friends, items, help, legal),
	/// each through AppSceneManager as the home menu opens it, against the server stand-in.</summary>
	public class MenusTests
	{
		/// <summary>Boots to Title, then opens the scene as the home menu does.</summary>
		static void Open(GameBoot boot, SceneName scene, object param = null)
		{
			Assert.True(boot.StepUntil(() => GameSystem.instance != null && GameSystem.instance.scene_manager.current == SceneName.Title));
			GameSystem.instance.scene_manager.NextScene(scene, null, param);
			Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == scene));
			EngineHost.Step();
		}

		/// <summary>The errors logged, but the one of the Title scene that has not joined yet.</summary>
		static string[] Errors(GameBoot boot)
		{
			return boot.Errors.Where(e => !e.Contains("Title.TitleStateControl")).ToArray();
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
	}
}
