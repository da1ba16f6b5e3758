using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class NguiTests
	{
		/// <summary>A tap on a page button of the duel ranking reaches the game's handler through the button's EventDelegate; the page chosen takes no more taps.</summary>
		[Fact]
		public void TapOnRankingPageButtonReachesItsHandler()
		{
			string root = Path.Combine(Path.GetTempPath(), "ngui-tests-" + Path.GetRandomFileName());
			EngineHost.Reset();
			EngineHost.Init(root, Path.Combine(root, "persistent"));
			var page = Object.Instantiate(Resources.Load<DuelRankingButton>("Prefabs/DuelRankingButton"));
			int chosen = 0;
			int calls = 0;
			page.Setting(2, 100, index => { chosen = index; calls++; });
			// what the prefab's button holds: OnButtonClick of the page
			var button = page.transform.FindChild("button").GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(page, "OnButtonClick"));
			EngineHost.Step();

			for (int i = 0; i < 2; i++)
			{
				button.gameObject.SendMessage("OnPress", true);
				button.gameObject.SendMessage("OnPress", false);
				button.gameObject.SendMessage("OnClick");
				EngineHost.Step();
			}

			Assert.Equal(2, chosen);
			Assert.Equal(1, calls);
			Assert.Equal("101位～", page.transform.FindChild("label").GetComponent<UILabel>().text);
			Assert.Equal("duel_segmented_control_00", page.transform.FindChild("button_sprite").GetComponent<UISprite>().spriteName);
			Assert.True(page.transform.FindChild("select_arrow").gameObject.activeSelf);
			EngineHost.Reset();
			Directory.Delete(root, true);
		}
	}
}
