// The start of the game without Unity: starts the game server stand-in and the engine stand-in, loads the first scene,
// plays frames in real time and takes the player's commands on standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	/// <summary>
	/// dotnet run --project Player; commands: wait S, tap NAME, drag ITEM TARGET, hold NAME S, type TEXT, screen, quit.
	/// GAME_SERVER_URL names a running server instead of the stand-in; PLAYER_DATA the folder of the saved data.
	/// </summary>
	public static class Program
	{
		const string kUsage = "wait S, tap NAME, drag ITEM TARGET, hold NAME S, type TEXT, screen, quit; NAME#N the N-th of the objects so named";

		/// <summary>The object a finger is held on (hold), or null.</summary>
		static GameObject held_;

		public static int Main(string[] args)
		{
			string root = FindRoot();
			if (root == null)
			{
				Console.Error.WriteLine("assets.txt not found in the current folder or above");
				return 1;
			}

			GameServer.Server server = null;
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(url))
			{
				server = new GameServer.Server(Path.Combine(root, "stubs", "GameServer", "data"));
				server.Start();
				url = server.Url;
			}
			PointAt(url);

			string data = Environment.GetEnvironmentVariable("PLAYER_DATA");
			if (string.IsNullOrEmpty(data))
			{
				data = Path.Combine(Path.GetTempPath(), "game-player");
			}
			EngineHost.Init(root, data);
			SceneManager.LoadScene(EngineHost.FindScene("GameSystemInitializer"));

			Run(Console.In, Console.Out);

			if (server != null)
			{
				server.Dispose();
			}
			return 0;
		}

		/// <summary>The folder holding assets.txt: the current folder or one above it.</summary>
		public static string FindRoot()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					if (File.Exists(Path.Combine(dir.FullName, "assets.txt")))
					{
						return dir.FullName;
					}
				}
			}
			return null;
		}

		/// <summary>Points the game's server, resource and html paths at the server of that url.</summary>
		public static void PointAt(string url)
		{
			if (!url.EndsWith("/"))
			{
				url += "/";
			}
			WebClient.WebConfig.SERVER_PATH = url;
			WebClient.WebConfig.RESOURCE_PATH = url + "resource/";
			WebClient.WebConfig.HTML_PATH = url + "html/";
		}

		/// <summary>Plays frames at the target frame rate in real time, running each command when the one before has ended.</summary>
		static void Run(TextReader input, TextWriter output)
		{
			BlockingCollection<string> commands = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null)
				{
					commands.Add(line);
				}
				commands.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();

			Stopwatch clock = Stopwatch.StartNew();
			double next_frame = 0;
			double wait_until = 0;
			while (!EngineHost.QuitRequested)
			{
				double now = clock.Elapsed.TotalSeconds;
				if (now >= wait_until)
				{
					if (held_ != null)
					{
						output.WriteLine(Release());
						output.Flush();
					}
					string command;
					if (commands.TryTake(out command))
					{
						double wait;
						if (!Command(command, output, out wait))
						{
							break;
						}
						wait_until = clock.Elapsed.TotalSeconds + wait;
						continue;
					}
					if (commands.IsCompleted)
					{
						break;
					}
				}
				if (now >= next_frame)
				{
					EngineHost.Step();
					Input.touches = held_ != null ? new[] { new Touch { phase = TouchPhase.Stationary } } : new Touch[0];
					int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
					next_frame = Math.Max(next_frame + 1.0 / rate, now);
				}
				else
				{
					Thread.Sleep(1);
				}
			}
		}

		/// <summary>Runs one command; false for quit. wait: the seconds to play before the next command.</summary>
		static bool Command(string line, TextWriter output, out double wait)
		{
			wait = 0;
			line = line.Trim();
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
			switch (verb)
			{
			case "":
				break;
			case "wait":
				if (!double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out wait) || wait < 0)
				{
					output.WriteLine("wait: seconds expected");
					wait = 0;
				}
				break;
			case "tap":
				output.WriteLine(Tap(arg));
				break;
			case "drag":
				string[] names = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				output.WriteLine(names.Length == 2 ? Drag(names[0], names[1]) : "drag: ITEM TARGET expected");
				break;
			case "hold":
				int last = arg.LastIndexOf(' ');
				if (last < 0 || !double.TryParse(arg.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out wait) || wait < 0)
				{
					output.WriteLine("hold: NAME S expected");
					wait = 0;
					break;
				}
				output.WriteLine(Press(arg.Substring(0, last).Trim()));
				break;
			case "type":
				output.WriteLine(Type(arg));
				break;
			case "screen":
				output.Write(Screen());
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + verb + " (" + kUsage + ")");
				break;
			}
			output.Flush();
			return true;
		}

		/// <summary>A touch on the active object with that name or path: the press, release and click messages NGUI sends, and the touch in Input for a frame.</summary>
		public static string Tap(string name)
		{
			List<GameObject> found = FindActive(name);
			if (found.Count == 0)
			{
				return "tap: no active object " + name;
			}
			GameObject target = found[0];
			string path = PathOf(target);
			if (target.transform.lossyScale.x == 0 || target.transform.lossyScale.y == 0)
			{
				return "tap: " + path + " has scale 0: not shown, no touch reaches it";
			}
			// the finger on the screen, as the device reports it in the next frame
			Input.touches = new[] { new Touch { phase = TouchPhase.Began, tapCount = 1 } };
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return "tap " + path + Count(found);
		}

		/// <summary>A finger put on the item, moved onto the target and let go there: what NGUI sends (the press; the drag's start to the
		/// item, which may hand the drag to its copy; over the target, found once the drag has started, the drag's end to the dragged
		/// object, the release and the drop). No click: the finger moved.</summary>
		public static string Drag(string item_name, string target_name)
		{
			List<GameObject> items = FindActive(item_name);
			if (items.Count == 0)
			{
				return "drag: no active object " + item_name;
			}
			GameObject item = items[0];
			string text = "drag " + PathOf(item) + Count(items);
			Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
			item.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			UICamera.currentTouch.dragged = item;
			item.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
			GameObject dragged = UICamera.currentTouch.dragged;
			List<GameObject> targets = FindActive(target_name);
			GameObject target = targets.Count > 0 ? targets[0] : null;
			text += target != null ? " onto " + PathOf(target) + Count(targets) : ", let go over nothing: no active object " + target_name;
			UICamera.hoveredObject = target;
			dragged.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
			item.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (target != null)
			{
				target.SendMessage("OnDrop", dragged, SendMessageOptions.DontRequireReceiver);
			}
			UICamera.hoveredObject = null;
			UICamera.currentTouch.dragged = null;
			return text;
		}

		/// <summary>A finger put on the active object with that name or path and held there (the press NGUI sends; the touch stays in Input) until Release.</summary>
		public static string Press(string name)
		{
			List<GameObject> found = FindActive(name);
			if (found.Count == 0)
			{
				return "hold: no active object " + name;
			}
			held_ = found[0];
			Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
			held_.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			return "hold " + PathOf(held_) + Count(found);
		}

		/// <summary>The held finger lifted: the release (a held touch is a stroke or a long press, not a tap: no click).</summary>
		public static string Release()
		{
			GameObject target = held_;
			held_ = null;
			if (target == null)
			{
				return "release: the held object is gone";
			}
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			return "release " + PathOf(target);
		}

		static string Count(List<GameObject> found)
		{
			return found.Count > 1 ? " (" + found.Count + " objects have that name: NAME#N for the N-th)" : "";
		}

		/// <summary>What the player types: the result of the open keyboard (the device sends it to each active keyboard), else the value of the active input field.</summary>
		public static string Type(string text)
		{
			List<GameObject> keyboards = ActiveWith("AppTouchScreenKeyboard");
			foreach (GameObject keyboard in keyboards)
			{
				keyboard.SendMessage("OnKeyboardResult", text, SendMessageOptions.DontRequireReceiver);
			}
			if (keyboards.Count > 0)
			{
				return "type \"" + text + "\" into the keyboard";
			}
			foreach (GameObject input in ActiveWith("UIInput"))
			{
				foreach (Component c in input.GetComponents<Component>())
				{
					if (c != null && c.GetType().Name == "UIInput")
					{
						c.GetType().GetProperty("value").SetValue(c, text);
						return "type \"" + text + "\" into " + PathOf(input);
					}
				}
			}
			return "type: no open keyboard or input";
		}

		/// <summary>The active objects, indented by hierarchy, with their label texts, sprite names and buttons; a name that more than one
		/// active object has is followed by #N, the N-th of them (what tap NAME#N hits).</summary>
		public static string Screen()
		{
			StringBuilder text = new StringBuilder();
			Dictionary<string, int> names = new Dictionary<string, int>();
			foreach (GameObject go in AllActive())
			{
				int count;
				names.TryGetValue(go.name, out count);
				names[go.name] = count + 1;
			}
			Dictionary<string, int> seen = new Dictionary<string, int>();
			foreach (GameObject root in EngineHost.RootObjects)
			{
				Describe(root.transform, 0, text, names, seen);
			}
			return text.ToString();
		}

		static void Describe(Transform t, int depth, StringBuilder text, Dictionary<string, int> names, Dictionary<string, int> seen)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			text.Append(' ', depth * 2).Append(t.name);
			if (names[t.name] > 1)
			{
				int n;
				seen.TryGetValue(t.name, out n);
				seen[t.name] = ++n;
				text.Append('#').Append(n);
			}
			foreach (Component c in t.gameObject.GetComponents<Component>())
			{
				if (c == null || (c is Behaviour && !((Behaviour)c).enabled))
				{
					continue;
				}
				switch (c.GetType().Name)
				{
				case "UILabel":
					text.Append(" \"").Append(Property(c, "text")).Append('"');
					break;
				case "UISprite":
					text.Append(" [").Append(Property(c, "spriteName")).Append(']');
					break;
				case "UIInput":
					text.Append(" <").Append(Property(c, "value")).Append('>');
					break;
				case "UIButton":
				case "UIEventTrigger":
				case "UIToggle":
					text.Append(" (button)");
					break;
				}
			}
			text.Append('\n');
			for (int i = 0; i < t.childCount; i++)
			{
				Describe(t.GetChild(i), depth + 1, text, names, seen);
			}
		}

		static object Property(Component c, string name)
		{
			PropertyInfo p = c.GetType().GetProperty(name);
			return p == null ? null : p.GetValue(c);
		}

		/// <summary>The active objects named so, or whose path (root/child/...) is or ends with that name; NAME#N: the N-th of them alone.</summary>
		static List<GameObject> FindActive(string name)
		{
			int hash = name.LastIndexOf('#');
			int n;
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
			{
				List<GameObject> all = FindActive(name.Substring(0, hash));
				return n >= 1 && n <= all.Count ? new List<GameObject> { all[n - 1] } : new List<GameObject>();
			}
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in AllActive())
			{
				string path = PathOf(go);
				if (go.name == name || path == name || path.EndsWith("/" + name))
				{
					found.Add(go);
				}
			}
			return found;
		}

		static List<GameObject> ActiveWith(string component)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in AllActive())
			{
				foreach (Component c in go.GetComponents<Component>())
				{
					if (c != null && c.GetType().Name == component && (!(c is Behaviour) || ((Behaviour)c).enabled))
					{
						found.Add(go);
						break;
					}
				}
			}
			return found;
		}

		static List<GameObject> AllActive()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in EngineHost.RootObjects)
			{
				Collect(root.transform, all);
			}
			return all;
		}

		static void Collect(Transform t, List<GameObject> all)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			all.Add(t.gameObject);
			for (int i = 0; i < t.childCount; i++)
			{
				Collect(t.GetChild(i), all);
			}
		}

		static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				path = t.name + "/" + path;
			}
			return path;
		}
	}
}
