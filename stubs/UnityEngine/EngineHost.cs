// Part of the stand-in for the Unity engine: the host side (what the Player and the tests call) and the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Runs the engine without Unity: Init reads assets.txt, Step plays one frame.</summary>
	public static class EngineHost
	{
		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		static string root_ = "";
		static readonly List<GameObject> roots_ = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours_ = new List<MonoBehaviour>();
		static readonly List<Invocation> invokes_ = new List<Invocation>();
		static readonly List<Object> destroy_ = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> destroy_later_ = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, List<AssetEntry>> scenes_ = new Dictionary<string, List<AssetEntry>>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, AssetEntry> prefabs_ = new Dictionary<string, AssetEntry>(StringComparer.OrdinalIgnoreCase);
		internal static string scene_to_load_;
		internal static bool load_additive_;

		/// <summary>The project root given to Init (assets.txt and Resources/ are read from there).</summary>
		public static string ProjectRoot
		{
			get { return root_; }
		}

		/// <summary>Set when the game calls Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Reads &lt;projectRoot&gt;/assets.txt (scenes and prefabs) and sets where Resources, Application.dataPath and PlayerPrefs live.</summary>
		public static void Init(string projectRoot, string persistentDataPath)
		{
			root_ = projectRoot;
			Application.data_path_ = projectRoot;
			Application.persistent_data_path_ = persistentDataPath;
			Directory.CreateDirectory(persistentDataPath);
			PlayerPrefs.Load();
			scenes_.Clear();
			prefabs_.Clear();
			Placeholders.Clear();
			string path = Path.Combine(projectRoot, "assets.txt");
			if (File.Exists(path))
			{
				ReadAssets(File.ReadAllLines(path));
			}
		}

		/// <summary>assets.txt: "scene Name" then indented "RootObject: Type, Type" lines; "prefab Resources/path: Type, Type"; "#" starts a comment.
		/// A line indented deeper than its object or prefab is a setting of it (see Placeholders.Apply).</summary>
		static void ReadAssets(string[] lines)
		{
			List<AssetEntry> scene = null;
			AssetEntry entry = null;
			foreach (string raw in lines)
			{
				string line = raw.Split('#')[0].TrimEnd();
				if (line.Trim().Length == 0)
				{
					continue;
				}
				int indent = line.Length - line.TrimStart().Length;
				line = line.Trim();
				if (entry != null && indent > entry.indent)
				{
					entry.settings.Add(line);
					continue;
				}
				if (indent == 0 && line.StartsWith("scene "))
				{
					scene = new List<AssetEntry>();
					scenes_[line.Substring(6).Trim()] = scene;
					entry = null;
					continue;
				}
				int colon = line.IndexOf(':');
				entry = new AssetEntry();
				entry.indent = indent;
				entry.name = colon < 0 ? line : line.Substring(0, colon).Trim();
				entry.types = colon < 0 ? new string[0] : line.Substring(colon + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < entry.types.Length; i++)
				{
					entry.types[i] = entry.types[i].Trim();
				}
				if (indent == 0 && entry.name.StartsWith("prefab "))
				{
					entry.name = entry.name.Substring(7).Trim();
					prefabs_[entry.name] = entry;
					scene = null;
				}
				else if (indent > 0 && scene != null)
				{
					scene.Add(entry);
				}
				else
				{
					entry = null;
					Debug.LogError("assets.txt: cannot read \"" + raw + "\"");
				}
			}
		}

		/// <summary>The scene of assets.txt whose root objects carry that type (full or short name), or null.</summary>
		public static string FindScene(string componentTypeName)
		{
			foreach (KeyValuePair<string, List<AssetEntry>> scene in scenes_)
			{
				foreach (AssetEntry obj in scene.Value)
				{
					foreach (string type in obj.types)
					{
						if (type == componentTypeName || type.EndsWith("." + componentTypeName) || type.EndsWith("+" + componentTypeName))
						{
							return scene.Key;
						}
					}
				}
			}
			return null;
		}

		/// <summary>The live root objects: those of the loaded scene and those kept with DontDestroyOnLoad.</summary>
		public static GameObject[] RootObjects
		{
			get { return roots_.FindAll(go => !go.destroyed_).ToArray(); }
		}

		/// <summary>One frame: a scene load that was asked for, Start of new scripts, Update, Invoke, coroutines, LateUpdate, then the destructions of the frame.</summary>
		public static void Step()
		{
			Time.NextFrame();
			if (scene_to_load_ != null)
			{
				string scene = scene_to_load_;
				scene_to_load_ = null;
				SceneManager.Load(scene, load_additive_);
			}
			foreach (MonoBehaviour b in behaviours_.ToArray())
			{
				if (!b.destroyed_ && b.enable_called_ && !b.started_)
				{
					b.started_ = true;
					Messages.Call(b, "Start");
				}
			}
			CallEach("Update");
			foreach (Invocation i in invokes_.ToArray())
			{
				if (Time.time >= i.time && invokes_.Contains(i))
				{
					if (i.repeat < 0f || !i.owner)
					{
						invokes_.Remove(i);
					}
					else
					{
						i.time += Math.Max(i.repeat, Time.deltaTime);
					}
					MethodInfo m = i.owner ? Messages.Find(i.owner.GetType(), i.method, 0) : null;
					if (m != null)
					{
						Messages.Invoke(i.owner, m, new object[0]);
					}
				}
			}
			Coroutines.Tick();
			CallEach("LateUpdate");
			foreach (KeyValuePair<Object, float> later in destroy_later_.ToArray())
			{
				if (Time.time >= later.Value)
				{
					destroy_later_.Remove(later);
					destroy_.Add(later.Key);
				}
			}
			for (int round = 0; destroy_.Count > 0 && round < 10; round++)
			{
				Object[] now = destroy_.ToArray();
				destroy_.Clear();
				foreach (Object o in now)
				{
					DestroyNow(o);
				}
			}
			behaviours_.RemoveAll(b => b.destroyed_);
			roots_.RemoveAll(go => go.destroyed_);
		}

		static void CallEach(string message)
		{
			foreach (MonoBehaviour b in behaviours_.ToArray())
			{
				if (!b.destroyed_ && b.enable_called_ && b.started_)
				{
					Messages.Call(b, message);
				}
			}
		}

		/// <summary>Destroys every object and forgets the loaded scene, the clock and the loaded prefabs (for tests); assets.txt stays read.</summary>
		public static void Reset()
		{
			foreach (GameObject go in roots_.ToArray())
			{
				DestroyNow(go);
			}
			roots_.Clear();
			behaviours_.Clear();
			invokes_.Clear();
			destroy_.Clear();
			destroy_later_.Clear();
			Coroutines.Clear();
			Placeholders.Clear();
			scene_to_load_ = null;
			SceneManager.active_ = null;
			Time.frame_count_ = 0;
			Time.time_ = 0f;
			Time.unscaled_time_ = 0f;
			Time.delta_time_ = 0f;
			Time.level_load_time_ = 0f;
			Time.timeScale = 1f;
			Application.targetFrameRate = -1;
			QuitRequested = false;
		}

		internal static void AddRoot(GameObject go)
		{
			if (!roots_.Contains(go))
			{
				roots_.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			roots_.Remove(go);
		}

		/// <summary>Runs Awake, OnEnable or OnDisable of a script as its object's state asks (Awake once, when its object is first active in a loaded scene).</summary>
		internal static void RefreshComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (ReferenceEquals(b, null) || b.destroyed_ || ReferenceEquals(b.game_object_, null))
			{
				return;
			}
			bool live = b.gameObject.activeInHierarchy;
			if (live && !b.awoken_)
			{
				b.awoken_ = true;
				behaviours_.Add(b);
				Messages.Call(b, "Awake");
				if (b.destroyed_)
				{
					return;
				}
				live = b.gameObject.activeInHierarchy;
			}
			bool on = live && b.enabled && b.awoken_;
			if (on && !b.enable_called_)
			{
				b.enable_called_ = true;
				Messages.Call(b, "OnEnable");
			}
			else if (!on && b.enable_called_)
			{
				b.enable_called_ = false;
				Messages.Call(b, "OnDisable");
			}
			if (!live)
			{
				Coroutines.StopAll(b);
			}
		}

		/// <summary>RefreshComponent for every component of the object and its children, parents first.</summary>
		internal static void RefreshTree(Transform t)
		{
			foreach (Component c in t.gameObject.components_.ToArray())
			{
				RefreshComponent(c);
			}
			foreach (Transform child in t.children_.ToArray())
			{
				RefreshTree(child);
			}
		}

		internal static void DestroyLater(Object obj, float t)
		{
			if (t > 0f)
			{
				destroy_later_.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
			else if (!destroy_.Contains(obj))
			{
				destroy_.Add(obj);
			}
		}

		/// <summary>Destroys at once: OnDisable and OnDestroy of its scripts (children too), then the object and its components are null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed_)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				DisableTree(go);
				foreach (Transform child in go.transform.children_.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component each in go.components_.ToArray())
				{
					if (!(each is Transform))
					{
						EndComponent(each);
					}
				}
				if (go.transform.parent_ != null)
				{
					go.transform.parent_.children_.Remove(go.transform);
				}
				RemoveRoot(go);
				go.transform.destroyed_ = true;
			}
			else if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				EndComponent(c);
				c.gameObject.components_.Remove(c);
			}
			obj.destroyed_ = true;
		}

		/// <summary>OnDisable for the scripts of a hierarchy about to be destroyed, parents first, while all of it still stands.</summary>
		static void DisableTree(GameObject go)
		{
			foreach (Component each in go.components_.ToArray())
			{
				MonoBehaviour b = each as MonoBehaviour;
				if (b != null && b.enable_called_ && !b.destroyed_)
				{
					b.enable_called_ = false;
					Messages.Call(b, "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children_.ToArray())
			{
				DisableTree(child.gameObject);
			}
		}

		static void EndComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.enable_called_)
				{
					b.enable_called_ = false;
					Messages.Call(b, "OnDisable");
				}
				Coroutines.StopAll(b);
				CancelInvoke(b, null);
				if (b.awoken_)
				{
					Messages.Call(b, "OnDestroy");
				}
			}
			c.destroyed_ = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			Invocation i = new Invocation();
			i.owner = owner;
			i.method = method;
			i.time = Time.time + time;
			i.repeat = repeat;
			invokes_.Add(i);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes_.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes_.Exists(i => ReferenceEquals(i.owner, owner) && i.method == method);
		}

		/// <summary>A type named in assets.txt: a full name (nested with +) in the loaded assemblies (the game assembly "Game" is loaded if need be).</summary>
		internal static Type FindType(string name)
		{
			for (int attempt = 0; attempt < 2; attempt++)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = a.GetType(name);
					if (t != null)
					{
						return t;
					}
				}
				try
				{
					Assembly.Load("Game");
				}
				catch (IOException)
				{
					break;
				}
			}
			Debug.LogError("assets.txt: no type " + name);
			return null;
		}
	}

	/// <summary>An object of assets.txt: a scene's root object or a prefab, its component types and its settings.</summary>
	internal class AssetEntry
	{
		public string name;
		public string[] types;
		public int indent;
		public readonly List<string> settings = new List<string>();
	}
}
