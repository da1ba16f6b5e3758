using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start: Introduction builds GameSystem and fades to Title; Title's state machine signs a new player in against the server
	/// stand-in and reaches its main state, showing the player's id and the version.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void NewPlayerReachesTheTitleMainState()
		{
			using (GameBoot boot = new GameBoot(true))
			{
				Assert.True(boot.StepUntil(() => boot.Find("TitleStateControl") != null));

				// every service of GameSystem is there (the episode and the login bonus come later, from Home)
				Type game_system = Type.GetType("GameSystem, Game");
				object instance = game_system.GetProperty("instance").GetValue(null);
				foreach (PropertyInfo service in game_system.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (service.PropertyType.IsClass && service.PropertyType != typeof(string) && service.Name != "episode_data_" && service.Name != "login_data_")
					{
						Assert.True(service.GetValue(instance) != null, service.Name);
					}
				}

				// a new player is shown the terms of service and agrees (the window's button)
				GameObject title = boot.Find("TitleStateControl");
				Assert.True(boot.StepUntil(() => boot.Find("TitleStateControl/tos_window_") != null && (bool)GameBoot.Value(GameSystem("input_service"), "isInputEnable")));
				boot.Find("TitleStateControl/tos_window_").SendMessage("OnClickButton");

				Assert.True(boot.StepUntil(() => GameBoot.Get(title, "TitleMainState") != null));
				Assert.Equal("ID:100000003", GameBoot.Value(GameBoot.Get(boot.Find("TitleStateControl/user_id_label_"), "UILabel"), "text"));
				Assert.Equal("ver 1.2.1", GameBoot.Value(GameBoot.Get(boot.Find("TitleStateControl/ver_code_label_"), "UILabel"), "text"));
				Assert.Contains(boot.Server.Requests, r => r.Path.Contains("login/signature"));
				Assert.Empty(boot.Errors);
			}
		}

		static object GameSystem(string service)
		{
			Type game_system = Type.GetType("GameSystem, Game");
			return GameBoot.Value(game_system.GetProperty("instance").GetValue(null), service);
		}
	}
}
