using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
	/// <summary>
	/// Boots the game as the Player does, for the job tests: the game server stand-in on 127.0.0.1 with its data, WebConfig pointed
	/// at it, the engine on the project's assets.txt with a fresh data folder, and the first scene (the one holding GameSystemInitializer).
	/// </summary>
	public sealed class GameBoot : IDisposable
	{
		readonly string data_path_;

		/// <summary>The errors and exceptions the game logged since the boot.</summary>
		public List<string> Errors { get; } = new List<string>();

		public GameServer.Server Server { get; }

		public GameBoot()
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
