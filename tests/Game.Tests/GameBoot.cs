using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Boots the game as the Player does, for the job tests: the game server stand-in on 127.0.0.1 with its data, WebConfig pointed
	/// at it, the engine on the project's assets.txt with a fresh data folder, and the first scene (the one holding GameSystemInitializer).
	/// The title signs in account ...0002 on its device, which has finished the tutorial, unless the boot is a new account's.
	/// </summary>
	public sealed class GameBoot : IDisposable
	{
		readonly string data_path_;

		/// <summary>The errors and exceptions the game logged since the boot.</summary>
		public List<string> Errors { get; } = new List<string>();

		public GameServer.Server Server { get; }

		/// <summary>A player whose account has finished the tutorial (its UUID saved, as on a device that played before).</summary>
		public GameBoot() : this(false)
		{
		}

		/// <summary>new_account: a first start, the title signs in a brand-new account, which plays the tutorial.</summary>
		public GameBoot(bool new_account)
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "assets.txt")))
			{
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			}
			Server = new GameServer.Server(Path.Combine(root, "stubs", "GameServer", "data"));
			Server.Start();
			WebClient.WebConfig.SERVER_PATH = Server.Url;
			WebClient.WebConfig.RESOURCE_PATH = Server.Url + "resource/";
			WebClient.WebConfig.HTML_PATH = Server.Url + "html/";

			// a fresh process: the title hands the day's login bonus and the unseen stories to LoginBonus through static holders
			LoginBonus.LoginBonusParam.LoginBonus = null;
			LoginADV.LoginADVParam.eventData = null;
			LoginADV.LoginADVParam.EventInfomation = 0;

			data_path_ = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			EngineHost.Reset();
			EngineHost.Init(root, data_path_);
			if (!new_account)
			{
				PlayerPrefs.SetString("UUID", "00000000-0000-0000-0000-000000000002");
				PlayerPrefs.SetString("BackupID", "device-0002");
			}
			Application.logMessageReceived += OnLog;
			SceneManager.LoadScene(EngineHost.FindScene("GameSystemInitializer"));
		}

		void OnLog(string text, string stack_trace, LogType type)
		{
			if (type == LogType.Error || type == LogType.Exception)
			{
				Errors.Add(text);
			}
		}

		/// <summary>Plays frames until the condition holds; false if it does not within the seconds (real time: the server answers in real time).</summary>
		public bool StepUntil(Func<bool> condition, double seconds = 20)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition())
			{
				if (clock.Elapsed.TotalSeconds > seconds)
				{
					return false;
				}
				EngineHost.Step();
				Thread.Sleep(1);
			}
			return true;
		}

		/// <summary>What the title's game start takes, once the title is up: the master list, then each table's pages, their
		/// stringData joined, into SetMaster.</summary>
		public void TakeMasterData()
		{
			Assert.True(StepUntil(() => GameSystem.instance != null && GameSystem.instance.scene_manager.current == SceneName.Title));
			titleMasterListRespons list = null;
			titleMasterListAPI list_api = new titleMasterListAPI();
			list_api.success_handler = r => list = r;
			list_api.Request("0");
			Assert.True(StepUntil(() => list != null));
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
					Assert.True(StepUntil(() => response != null), name);
					json += response.masterData.stringData;
				}
				GameSystem.instance.master_data_service.SetMaster(name, json);
			}
		}

		/// <summary>What the download scene takes: each resource of the master resource table that is not up to date.</summary>
		public void TakeResources()
		{
			foreach (MasterResourcesData resource in GameSystem.instance.GetUpdateResource(GameSystem.ResorceType.All))
			{
				string message = null;
				bool done = false;
				GameSystem.instance.download_manager.Download(new ResourceData(resource), m => { message = m; done = true; });
				Assert.True(StepUntil(() => done), resource.resourceName);
				Assert.True(string.IsNullOrEmpty(message), message);
			}
		}

		/// <summary>The title/home answer, its user data set as the title does.</summary>
		public titleHomeRespons TakeHome()
		{
			titleHomeRespons home = null;
			titleHomeAPI home_api = new titleHomeAPI();
			home_api.success_handler = r => home = r;
			home_api.Request();
			Assert.True(StepUntil(() => home != null));
			GameSystem.instance.user_parameter_.SetUserData(home.userData);
			return home;
		}

		/// <summary>Opens the scene as the game does (AppSceneManager.NextScene) and plays a frame in it.</summary>
		public void Open(SceneName scene, object param = null)
		{
			GameSystem.instance.scene_manager.NextScene(scene, null, param);
			Assert.True(StepUntil(() => GameSystem.instance.scene_manager.current == scene));
			EngineHost.Step();
		}

		/// <summary>The active object at that path (root/child/...), or null.</summary>
		public GameObject Find(string path)
		{
			string[] names = path.Split('/');
			foreach (GameObject root in EngineHost.RootObjects)
			{
				if (root.name == names[0] && root.activeInHierarchy)
				{
					Transform t = names.Length == 1 ? root.transform : root.transform.Find(string.Join("/", names, 1, names.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		/// <summary>The component of that type name (the game's types are named, so that a test builds whatever joins the build).</summary>
		public static Component Get(GameObject go, string type_name)
		{
			return go == null ? null : Array.Find(go.GetComponents<Component>(), c => c != null && c.GetType().Name == type_name);
		}

		/// <summary>A property or field of an object, by name.</summary>
		public static object Value(object target, string name)
		{
			Type type = target.GetType();
			PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (property != null)
			{
				return property.GetValue(target);
			}
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			return field == null ? null : field.GetValue(target);
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			EngineHost.Reset();
			Server.Dispose();
			if (Directory.Exists(data_path_))
			{
				Directory.Delete(data_path_, true);
			}
		}
	}
}
