/*
 * Loads and caches the assets and Lua scripts a battle needs, and reports load progress. Asset
 * bundles go through the asset bundle loader, and each pending request sits in a list until the
 * loader's callback caches the typed result in a dictionary for its kind. Scripts come either from
 * streaming assets over WWW or from local storage through the download manager. Update polls both
 * script queues, compiles finished bytes into LuaFunction entries in one shared script dictionary
 * and runs the queued callbacks. Initialize must supply the Lua state before any script finishes
 * loading, and Dispose stops pending loads and releases everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniLua;
using UniLuaHelper;

namespace Battle
{
	/// <summary>
	/// バトル用のリソースを扱うコンポーネント.
	/// </summary>
	public class BattleResources : MonoBehaviour
	{
		private ILuaState lua_;

		/// <summary>
		/// Incremented once per newly started asset, WWW script or character script request and
		/// never decremented. Stopped loads are not counted as completed, so after StopAll
		/// completed_count_ can stay below this value.
		/// </summary>
		private int registered_count_;
		private int completed_count_;

		/// <summary>
		/// Holds one entry per pending bundle name. An entry leaves the list when its load callback
		/// runs or when StopAll cancels it.
		/// </summary>
		private LinkedList<AssetLoader> asset_loader_list_ =
			new LinkedList<AssetLoader>();

		private LinkedList<ScriptWWW> script_www_list_ =
			new LinkedList<ScriptWWW>();

		private LinkedList<ScriptLocalStorage> script_local_storage_list_ =
			new LinkedList<ScriptLocalStorage>();

		private Dictionary<string, AvatarEquipment> avatar_equipment_dictionary_ =
			new Dictionary<string, AvatarEquipment>();

		private Dictionary<string, RuntimeAnimatorController> animator_controller_dictionary_ =
			new Dictionary<string, RuntimeAnimatorController>();

		private Dictionary<string, AnimationClip> camera_animation_clip_dictionary_ =
			new Dictionary<string, AnimationClip>();

		private Dictionary<string, CriCueDictionary> voice_cue_dictionary_ =
			new Dictionary<string, CriCueDictionary>();

		/// <summary>
		/// Records only the cue sheets actually loaded through LoadACB, so Dispose unloads exactly
		/// those.
		/// </summary>
		private List<string> voice_cue_sheet_names_ = new List<string>();

		private Dictionary<string, GameObject> extra_model_dictionary_ =
			new Dictionary<string, GameObject>();

		/// <summary>
		/// Keyed by the plain script name for WWW loads, or by the
		/// "battle_&lt;asset&gt;_&lt;script&gt;" name for character scripts.
		/// </summary>
		private Dictionary<string, LuaFunction> script_dictionary_ =
			new Dictionary<string, LuaFunction>();

		/// <summary>
		/// ロード中かどうか.
		/// </summary>
		public bool is_loading { get { return asset_loader_list_.Count > 0 || is_script_loading; } }

		/// <summary>
		/// スクリプトのロード中かどうか.
		/// </summary>
		public bool is_script_loading { get { return script_www_list_.Count > 0 || is_character_script_loading; } }

		/// <summary>
		/// キャラクター用スクリプトのロード中かどうか.
		/// </summary>
		public bool is_character_script_loading { get { return script_local_storage_list_.Count > 0; } }

		/// <summary>
		/// 登録数.
		/// </summary>
		public int registered_count { get { return registered_count_; } }

		/// <summary>
		/// 完了数.
		/// </summary>
		public int completed_count { get { return completed_count_; } }

		public void Initialize(ILuaState lua)
		{
			// LoadLuaScript compiles with this state, so it must be set before Update sees a
			// finished script.
			lua_ = lua;
		}

		/// <summary>
		/// インスタンスを破棄.
		/// </summary>
		public void Dispose()
		{
			// Cancels pending loads before the caches are released.
			StopAll();
			avatar_equipment_dictionary_ = null;
			animator_controller_dictionary_ = null;
			camera_animation_clip_dictionary_ = null;
			voice_cue_dictionary_ = null;
			if (voice_cue_sheet_names_ != null)
			{
				foreach (var name in voice_cue_sheet_names_)
				{
					GameSystem.instance.cri_manager.UnloadACB(name);
				}
				voice_cue_sheet_names_ = null;
			}
			extra_model_dictionary_ = null;
			if (script_dictionary_ != null)
			{
				foreach (var v in script_dictionary_.Values)
				{
					// Compiled functions are disposed while lua_ is still set.
					v.Dispose();
				}
				script_dictionary_ = null;
			}
			lua_ = null;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public void Update()
		{
			// Only script loads are polled here; asset bundles complete through the loader's own
			// callbacks.
			UpdateScriptWWW();
			UpdateScriptLocalStorage();
		}

		/// <summary>
		/// ロードを全て中止.
		/// </summary>
		public void StopAll()
		{
			StopAllAssetLoader();
			StopAllScriptWWW();
			StopAllScriptLocalStorage();
		}

		/// <summary>
		/// ロード.
		/// </summary>
		public void LoadAsset<T>(string name, Action<T> callback)
			where T : UnityEngine.Object
		{
			// A second request for a name that is still pending is dropped together with its
			// callback. The first request's callback still fills the cache.
			if (asset_loader_list_.Any(a => a.name_ == name))
			{
				return;
			}
			var asset_loader = new AssetLoader();
			asset_loader.name_ = name;
			asset_loader_list_.AddLast(asset_loader);
			Action<AssetBundle> inner_callback = a =>
			{
				if (a != null)
				{
					// Only the first asset in the bundle is loaded, as type T. A null bundle skips
					// the callback but still counts as completed.
					var names = a.GetAllAssetNames();
					var t = a.LoadAsset<T>(names[0]);
					callback(t);
				}
				asset_loader_list_.Remove(asset_loader);
				completed_count_++;
			};
			asset_loader.loader_ = GameSystem.instance.assetbundle_loader.LoadAssetBundle(name, inner_callback);
			registered_count_++;
		}

		private void StopAllAssetLoader()
		{
			var b = GameSystem.instance.assetbundle_loader;
			LinkedListNode<AssetLoader> n = null;
			// The loop always takes the head node, so removing it cannot break the iteration, and
			// the loop ends when the list is empty.
			while ((n = asset_loader_list_.First) != null)
			{
				b.StopLoad(n.Value.loader_);
				asset_loader_list_.Remove(n);
			}
		}
		/// <summary>
		/// Pairs the bundle name, which is used for duplicate checks, with the handle needed to
		/// cancel the load.
		/// </summary>
		private class AssetLoader
		{
			public string name_;
			public AssetBundleLoader.Loader loader_;
		};

		/// <summary>
		/// ロード.
		/// </summary>
		public void LoadAvatarEquipment(string name)
		{
			// A name that is already cached returns early. A name that is still pending passes
			// this check and is then dropped inside LoadAsset.
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			if (avatar_equipment_dictionary_.ContainsKey(name))
			{
				return;
			}
			// Only a non-null asset is cached, so a failed load leaves the name absent and a later
			// call tries again.
			Action<AvatarEquipment> callback = a =>
			{
				if (a != null)
				{
					avatar_equipment_dictionary_.Add(name, a);
				}
			};
			LoadAsset(name, callback);
		}

		/// <summary>
		/// ロードしたAvatarEquipmentを取得.
		/// </summary>
		public AvatarEquipment GetAvatarEquipment(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			AvatarEquipment t;
			avatar_equipment_dictionary_.TryGetValue(name, out t);
			return t;
		}

		/// <summary>
		/// ロード.
		/// </summary>
		public void LoadAnimatorController(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			if (animator_controller_dictionary_.ContainsKey(name))
			{
				return;
			}
			Action<RuntimeAnimatorController> callback = a =>
			{
				if (a != null)
				{
					animator_controller_dictionary_.Add(name, a);
				}
			};
			LoadAsset(name, callback);
		}

		/// <summary>
		/// ロードしたRuntimeAnimatorControllerを取得.
		/// </summary>
		public RuntimeAnimatorController GetAnimatorController(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			RuntimeAnimatorController t;
			animator_controller_dictionary_.TryGetValue(name, out t);
			return t;
		}

		/// <summary>
		/// ロード.
		/// </summary>
		public void LoadCameraAnimationClip(string name)
		{
			// This method does not screen the name first, so a null name makes ContainsKey throw
			// ArgumentNullException.
			if (camera_animation_clip_dictionary_.ContainsKey(name))
			{
				return;
			}
			Action<AnimationClip> callback = a =>
			{
				if (a != null)
				{
					camera_animation_clip_dictionary_.Add(name, a);
				}
			};
			LoadAsset(name, callback);
		}

		/// <summary>
		/// ロードしたAnimationClipを取得.
		/// </summary>
		public AnimationClip GetCameraAnimationClip(string name)
		{
			AnimationClip t;
			camera_animation_clip_dictionary_.TryGetValue(name, out t);
			return t;
		}

		/// <summary>
		/// voice用のacbをロードして、それに関連した情報をCriCueDictionaryに作成する.
		/// </summary>
		public CriCueDictionary LoadVoiceCueSheet(string name)
		{
			CriCueDictionary cue = null;
			// A repeat request returns the same dictionary, even if it ended up with no sheet.
			if (voice_cue_dictionary_.TryGetValue(name, out cue))
			{
				return cue;
			}

			cue = new CriCueDictionary();
			// The dictionary is cached before the existence check, so a missing file is not
			// checked again. For example, name "hero" looks for "hero_battle_voice.acb".
			voice_cue_dictionary_.Add(name, cue);
			var n = name + "_battle_voice";
			var data = new ResourceData();
			data.name = n + ".acb";
			data.type = ResourceType.CRI;
			// The sheet is loaded synchronously, and only if the file is already in local storage.
			// This load does not touch the progress counters.
			if (GameSystem.instance.local_storage.Exists(GameSystem.instance.download_manager.CreatePath(data)))
			{
				GameSystem.instance.cri_manager.LoadACB(n);

				voice_cue_sheet_names_.Add(n);
				cue.AddSheet(n);
			}
			return cue;
		}

		/// <summary>
		/// ロード.
		/// </summary>
		public void LoadExtraModel(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			if (extra_model_dictionary_.ContainsKey(name))
			{
				return;
			}
			Action<GameObject> callback = a =>
			{
				if (a != null)
				{
					extra_model_dictionary_.Add(name, a);
				}
			};
			LoadAsset(name, callback);
		}

		/// <summary>
		/// ロードしたモデルを返す.
		/// </summary>
		public GameObject GetExtraModel(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			GameObject t;
			extra_model_dictionary_.TryGetValue(name, out t);
			return t;
		}

		private LuaFunction LoadLuaScript(byte[] bytes, string name)
		{
			LuaFunction t = null;
			// On success the compiled chunk is on top of the stack and Pull takes it. On failure
			// the error message is logged and popped to keep the stack balanced.
			var s = lua_.L_LoadBytes(bytes, name);
			if (s == ThreadStatus.LUA_OK)
			{
				t = LuaFunction.Pull(lua_);
			}
			else
			{
				Debug.LogError(lua_.ToString(-1));
				lua_.Pop(1);
			}
			return t;
		}

		/// <summary>
		/// ロードが完了しているスクリプトを取得.
		/// </summary>
		public LuaFunction GetScript(string name)
		{
			LuaFunction t;
			// Returns null when a script is still loading or failed to load.
			script_dictionary_.TryGetValue(name, out t);
			return t;
		}

		/// <summary>
		/// スクリプトをロード.
		/// </summary>
		public void LoadScript(string name, Action<LuaFunction> callback)
		{
			LuaFunction t;
			// A script that is already compiled runs the callback at once, without changing the
			// counters.
			if (script_dictionary_.TryGetValue(name, out t))
			{
				if (callback != null)
				{
					callback(t);
				}
				return;
			}
			var loader = script_www_list_.FirstOrDefault(a => a.name_ == name);
			if (loader == null)
			{
				// For example, name "foo" resolves to "LuaRoot/Battle/foo" under streaming assets.
				var path = LuaStateInitializer.GetStreamingAssetsPath("LuaRoot/Battle/" + name);
				loader = new ScriptWWW();
				loader.name_ = name;
				loader.www_ = new WWW(path);
				script_www_list_.AddLast(loader);
				registered_count_++;
			}
			loader.callback_ += callback;
		}

		private void UpdateScriptWWW()
		{
			// The next node is read before the current one may be removed, so the walk survives
			// the removal.
			LinkedListNode<ScriptWWW> n = script_www_list_.First;
			while (n != null)
			{
				var a = n;
				n = n.Next;
				var l = a.Value;
				var w = l.www_;
				if (w.isDone)
				{
					// A download error or a compile failure caches nothing and runs no callbacks,
					// but still counts as completed, so a later LoadScript retries.
					if (w.error != null)
					{
						Debug.LogError(w.error);
					}
					else
					{
						var f = LoadLuaScript(w.bytes, l.name_);
						if (f != null)
						{
							// Add sees each name once, because LoadScript checks the cache and the
							// pending list before starting a download.
							script_dictionary_.Add(l.name_, f);
							if (l.callback_ != null)
							{
								l.callback_(f);
							}
						}
					}
					w.Dispose();
					script_www_list_.Remove(a);
					completed_count_++;
				}
			}
		}

		private void StopAllScriptWWW()
		{
			LinkedListNode<ScriptWWW> n = null;
			while ((n = script_www_list_.First) != null)
			{
				// Disposing abandons the download, and its queued callbacks never run.
				n.Value.www_.Dispose();
				script_www_list_.Remove(n);
			}
		}

		private class ScriptWWW
		{
			public string name_;
			public WWW www_;
			public Action<LuaFunction> callback_;
		};

		/// <summary>
		/// キャラクター用のスクリプトをロード.
		/// </summary>
		public void LoadCharacterScript(string asset_name, string script_name, Action<LuaFunction> callback)
		{
			// For example, asset "hero" and script "attack" give "battle_hero_attack". This string
			// is both the cache key and the resource name.
			var n = "battle_" + asset_name + "_" + script_name;
			LuaFunction t;
			if (script_dictionary_.TryGetValue(n, out t))
			{
				if (callback != null)
				{
					callback(t);
				}
				return;
			}
			var l = script_local_storage_list_.FirstOrDefault(a => a.name_ == n);
			if (l == null)
			{
				l = new ScriptLocalStorage();
				l.name_ = n;
				// The reader callback only stores the bytes; compilation waits for the next Update
				// poll.
				l.reader_ = LoadCommonData(n, l.Callback);
				script_local_storage_list_.AddLast(l);
				registered_count_++;
			}
			l.callback_ += callback;
		}

		private void UpdateScriptLocalStorage()
		{
			LinkedListNode<ScriptLocalStorage> n = script_local_storage_list_.First;
			while (n != null)
			{
				var a = n;
				n = n.Next;
				var l = a.Value;
				// A read that finished with null bytes is removed and counted without compiling,
				// and its callbacks never run.
				if (l.callbacked_)
				{
					if (l.bytes_ != null)
					{
						var f = LoadLuaScript(l.bytes_, l.name_);
						if (f != null)
						{
							script_dictionary_.Add(l.name_, f);
							if (l.callback_ != null)
							{
								l.callback_(f);
							}
						}
					}

					script_local_storage_list_.Remove(a);
					completed_count_++;
				}
			}
		}

		private LocalStorage.Reader LoadCommonData(string path, Action<byte[]> callback)
		{
			var data = new ResourceData();
			data.name = path;
			data.type = ResourceType.Common;
			return GameSystem.instance.download_manager.Load(data, callback);
		}

		private void StopAllScriptLocalStorage()
		{
			var m = GameSystem.instance.download_manager;
			LinkedListNode<ScriptLocalStorage> n = null;
			while ((n = script_local_storage_list_.First) != null)
			{
				// Stopping the reader discards this request, and its callbacks are never invoked.
				m.StopLoad(n.Value.reader_);
				script_local_storage_list_.Remove(n);
			}
		}

		private class ScriptLocalStorage
		{
			public string name_;
			/// <summary>
			/// Tells a read that finished with null bytes apart from one that is still pending.
			/// </summary>
			public bool callbacked_;
			public byte[] bytes_;
			public LocalStorage.Reader reader_;
			public Action<LuaFunction> callback_;

			public void Callback(byte[] bytes)
			{
				callbacked_ = true;
				bytes_ = bytes;
			}
		};
	}
}
