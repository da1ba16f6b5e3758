// Part of the stand-in for the Unity engine: scene loading; a scene is the root objects assets.txt names for it.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene
	{
		public string name { get; internal set; }

		public bool isLoaded
		{
			get { return name != null; }
		}

		public bool IsValid()
		{
			return name != null;
		}
	}

	public static class SceneManager
	{
		internal static string active_;

		public static Scene GetActiveScene()
		{
			Scene scene = new Scene();
			scene.name = active_;
			return scene;
		}

		/// <summary>Loads at the start of the next frame, as Unity does.</summary>
		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			EngineHost.scene_to_load_ = sceneName;
			EngineHost.load_additive_ = mode == LoadSceneMode.Additive;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			return new AsyncOperation(() => Load(sceneName, mode == LoadSceneMode.Additive));
		}

		/// <summary>Destroys what was not kept with DontDestroyOnLoad (unless additive), builds the scene's root objects, then wakes them (Awake, OnEnable; Start comes before their first Update).</summary>
		internal static void Load(string sceneName, bool additive)
		{
			List<AssetEntry> objects;
			if (!EngineHost.scenes_.TryGetValue(sceneName, out objects))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not in assets.txt");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in EngineHost.RootObjects)
				{
					if (!go.dont_destroy_)
					{
						EngineHost.DestroyNow(go);
					}
				}
				active_ = sceneName;
				Time.level_load_time_ = Time.time;
			}
			List<GameObject> built = new List<GameObject>();
			foreach (AssetEntry obj in objects)
			{
				built.Add(Placeholders.Build(obj, obj.name, false));
			}
			foreach (GameObject go in built)
			{
				EngineHost.RefreshTree(go.transform);
			}
		}
	}
}
