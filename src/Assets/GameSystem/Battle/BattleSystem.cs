/*
 * Runs one battle scene. Initialize prepares master data, sound banks, cameras and effect roots,
 * then boots a Lua state whose completion callback starts SystemCoroutine. That coroutine builds
 * parties and characters from the server response, waits for scripts and assets to load, and plays
 * the MainLoop and Result skip groups, repeating them while a replay is requested. It then shows
 * the evaluation, item reward and level-up windows and raises on_end. Each frame, Update advances
 * parties, coroutines, Lua script threads, effects, cameras and UI, with separate time scales for
 * each. Lua reaches this object through a wrapper stored as Battle.System.
 */
namespace Battle
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UniLua;
	using UniLuaHelper;
	using static BattleDefinitions;

	public class BattleSystem : MonoBehaviour
	{
		// 画面設定
		[SerializeField]
		BattleResources resources_;
		[SerializeField]
		Camera camera_3d_;
		[SerializeField]
		Transform transform_3d_root_;
		[SerializeField]
		Camera camera_ui_;
		[SerializeField]
		Transform transform_ui_root_;

		// データ
		[SerializeField]
		BattleKindData battle_kind_data_;
		[SerializeField]
		Battle.ScriptableObjectList.StringList camera_animation_names_;
		[SerializeField]
		AnimationCamera default_camera_;
		[SerializeField]
		DoubleMiasmaDamageCamera double_miasma_damage_camera_;
		[SerializeField]
		Transform character_prefab_;
		[SerializeField]
		Transform shadow_prefab_;
		[SerializeField]
		UIAtlas atlas_;
		[SerializeField]
		Battle.UI.UI ui_;
		[SerializeField]
		GameObject loading_root_;
		[SerializeField]
		Battle.ScriptableObjectList.StringList effect_names_;
		[SerializeField]
		Battle.ScriptableObjectList.GameObjectList animation_prefabs_;
		[SerializeField]
		EvaluationParameter evaluation_parameter_;

		[SerializeField]
		Tutorial tutorial_;

		/// <summary>
		/// Its flags are read by the BGM end callback, and OnDestroy uses it to decide when the BGM
		/// bank is unloaded.
		/// </summary>
		BattleSystem.BGMCallback bgm_callback_;
		CriAtomSource result_se_;
		/// <summary>
		/// Set when PlayBGM reports failure, so Update retries playback every frame until it
		/// succeeds or InternalStopBGM clears it.
		/// </summary>
		bool reserve_bgm_play_;

		/// <summary>
		/// Must be set through SetServerResponse before SystemCoroutine runs, because that
		/// coroutine reads kind, parties, rewards and userData from it.
		/// </summary>
		ServerResponse server_response_;
		/// <summary>
		/// Left null unless SetDummyMasterData is called before Initialize; if still null there, it
		/// is filled from the master data service.
		/// </summary>
		MasterData master_data_;

		/// <summary>
		/// Drives the battle coroutines and skip groups, ticked with the script-scaled delta.
		/// </summary>
		Battle.Updater.CoroutineUpdater coroutine_updater_ = new Battle.Updater.CoroutineUpdater();
		/// <summary>
		/// Drives UI coroutines such as damage numbers and animation objects, ticked with the
		/// UI-scaled delta, so they keep their own pace when script time is slowed.
		/// </summary>
		Battle.Updater.CoroutineUpdater ui_coroutine_updater_ = new Battle.Updater.CoroutineUpdater();

		/// <summary>
		/// Keeps Initialize from running twice.
		/// </summary>
		bool initializing_;
		/// <summary>
		/// Set only when the Lua state is ready; until then Update returns at once.
		/// </summary>
		bool initialized_;

		LuaStateInitializer lua_state_initializer_;

		BattleRandom random_;

		string title_animation_object_name_;
		string background_asset_name_;

		GameObject background_;

		Party[] parties_;

		/// <summary>
		/// Both dictionaries are keyed by the character's own index field, not by array position,
		/// and are rebuilt by ApplyPartyData.
		/// </summary>
		Dictionary<int, Character> character_dictionary_;
		Dictionary<int, SupportCharacter> support_character_dictionary_;

		/// <summary>
		/// Ensures on_end fires at most once, whether OnEnd is reached from SystemCoroutine or from
		/// OnDestroy.
		/// </summary>
		bool on_end_called_;

		public event System.Action on_end;

		UniLuaHelper.LuaState lua_;

		ScriptThreadManager script_thread_manager_;

		GameObject sprite_root_;

		UnityEngine.Transform effect_original_root_;
		EffectPool effect_pool_;

		UIAtlas character_icon_atlas_;

		List<GameObject> animation_object_prefab_list_;

		Battle.LogAction.LogAction log_action_;

		/// <summary>
		/// Selects which cameras Update advances and which ones CameraAnimationIsPlaying checks.
		/// </summary>
		bool enable_double_miasma_damage_camera_;

		/// <summary>
		/// The skip group currently running; the skip and next buttons dispose it early.
		/// </summary>
		Battle.SkipGroup.Base skip_group_;

		/// <summary>
		/// Starts true before the main loop so it runs once, and OnReplay sets it again to request
		/// another pass.
		/// </summary>
		bool replay_;

		// 演出用
		float time_scale_from_script_ = 1.0f;
		/// <summary>
		/// Remaining time, in system-scaled seconds, before the script time scale resets to 1.
		/// </summary>
		float time_scale_from_script_time_;
		/// <summary>
		/// Lua function run once when the script time scale resets; it is disposed after the call.
		/// </summary>
		LuaFunction time_scale_from_script_reset_callback_;

		/// <summary>
		/// Camera and UI scales multiply the system-scaled delta but ignore the script scale.
		/// </summary>
		float camera_time_scale_ = 1.0f;
		float ui_time_scale_ = 1.0f;
		float system_time_scale_ = 1.0f;

		bool cant_skip_and_replay_ = false;

		public BattleRandom random
		{
			get { return random_; }
		}

		public BattleResources resources
		{
			get { return resources_; }
		}

		public Party[] parties
		{
			get { return parties_; }
		}

		public Battle.UI.UI ui
		{
			get { return ui_; }
		}

		public AnimationCamera default_camera
		{
			get { return default_camera_; }
		}

		public GameObject double_miasma_damage_camera_root
		{
			get { return double_miasma_damage_camera_.gameObject; }
		}

		public AnimationCamera[] miasma_damage_cameras
		{
			get { return double_miasma_damage_camera_.cameras; }
		}

		public ServerResponse server_response
		{
			get { return server_response_; }
		}

		public Battle.LogAction.LogAction log_action
		{
			set { log_action_ = value; }
			get { return log_action_; }
		}

		public bool replay
		{
			get { return replay_; }
		}

		public float camera_time_scale
		{
			set { camera_time_scale_ = value; }
			get { return camera_time_scale_; }
		}

		public float ui_time_scale
		{
			set { ui_time_scale_ = value; }
			get { return ui_time_scale_; }
		}

		public float system_time_scale
		{
			set { system_time_scale_ = value; }
		}

		public bool cant_skip_and_replay
		{
			get { return this.cant_skip_and_replay_; }
			set { this.cant_skip_and_replay_ = value; }
		}

		public Tutorial tutorial
		{
			get { return this.tutorial_; }
		}

		// ----------------------------------------
		public void Initialize()
		{
			if (!initializing_)
			{
				initializing_ = true;

				// マスターデータがセットされていない場合はMasterDataService.instance経由でデータをセットする
				if (master_data_ == null)
				{
					master_data_ = new MasterData();
					var master_data_service = GameSystem.instance.master_data_service;
					master_data_.characters_ = master_data_service.masterCharacters;
					master_data_.costumes_ = master_data_service.masterCharacterCostumes;
					master_data_.weapons_ = master_data_service.masterCharacterWeapons;
				}

				// サスペンドしない
				Screen.sleepTimeout = SleepTimeout.NeverSleep;

				// BGM
				bgm_callback_ = new BGMCallback();
				// The battle_se bank is unloaded directly in OnDestroy, while battle_bgm01 is
				// unloaded through BGMCallback.
				GameSystem.instance.cri_manager.LoadACB("battle_bgm01");
				GameSystem.instance.cri_manager.LoadACB("battle_se");

				// 乱数
				random_ = new BattleRandom();

				// カメラ
				default_camera_.SaveCameraSetting();
				double_miasma_damage_camera_.Initialize();
				for (int i = 0; i < double_miasma_damage_camera_.cameras.Length; ++i)
				{
					double_miasma_damage_camera_.cameras[i].SaveCameraSetting();
				}
				SetDoubleMiasmaDamageCamera(false);

				// エフェクト
				{
					// Effect instances registered with the pool are parented under this inactive
					// root, so they stay hidden in the scene.
					GameObject root = new GameObject("EffectOriginalRoot");
					root.SetActive(false);
					effect_original_root_ = root.transform;
					effect_original_root_.transform.SetParent(transform_3d_root_, false);
				}

				effect_pool_ = new EffectPool();
				{
					GameObject root = new GameObject("EffectRoot");
					UnityEngine.Transform t = root.transform;
					t.SetParent(transform_3d_root_);
					effect_pool_.SetRootTransform(t);
				}

				//
				animation_object_prefab_list_ = new List<GameObject>(animation_prefabs_.list_);

				// UI
				ui_.gameObject.SetActive(false);

				// LuaState
				lua_state_initializer_ = LuaStateInitializer.Start(
					gameObject,
					RequireBattleClass,
					new string[]{"LuaRoot/Root.lua", "LuaRoot/Battle/Root.lua"},
					OnLuaInitialized);
			}
		}

		/// <summary>
		/// Sets initialized_ so Update starts ticking. SystemCoroutine is driven by
		/// coroutine_updater_, so it advances only through Update.
		/// </summary>
		void OnLuaInitialized()
		{
			initialized_ = true;
			lua_ = lua_state_initializer_.lua;
			lua_state_initializer_ = null;

			// バトル用リソースの初期化
			resources_.Initialize(lua_.lua_state);

			// スクリプトスレッドの初期化
			script_thread_manager_ = new ScriptThreadManager();

			coroutine_updater_.StartCoroutine(SystemCoroutine());
		}

		// -----------------------------------------------
		public void SetServerResponse(ServerResponse server_response)
		{
			server_response_ = server_response;
		}

		public void SetDummyMasterData(MasterData master_data)
		{
			master_data_ = master_data;
		}

		// -----------------------------------------------
		void Update()
		{
			// Uses a fixed step of 1/30 s each frame instead of the real frame time, so pacing
			// follows the frame count: at 60 fps, one real second advances the battle two seconds.
			float target_frame_rate = 30.0f;
			var delta_time = 1.0f / target_frame_rate;
			Update(delta_time);
		}

		void Update(float delta_time)
		{
			if (!initialized_)
			{
				return;
			}

			// Retries BGM that failed to start earlier.
			if (reserve_bgm_play_)
			{
				InternalPlayBGM();
			}

			// Example: system scale 1 and script scale 0.5 give d = 1/30 × 0.5 ≈ 0.0167 for
			// parties, coroutines, scripts and effects.
			delta_time *= system_time_scale_;
			float d  = delta_time * time_scale_from_script_;

			// パーティ更新
			for (int i = 0; i < parties_.Length; ++i)
			{
				parties_[i].Update(d);
			}
			// コルーチン更新
			coroutine_updater_.Update(d);

			// スクリプトスレッド更新
			script_thread_manager_.Update(d);

			// エフェクト
			effect_pool_.Update(d);

			// カメラ更新
			float camera_delta_time = delta_time * camera_time_scale_;
			if (enable_double_miasma_damage_camera_)
			{
				for (int i = 0; i < double_miasma_damage_camera_.cameras.Length; ++i)
				{
					double_miasma_damage_camera_.cameras[i].Update(camera_delta_time);
				}
			}
			else
			{
				default_camera_.Update(camera_delta_time);
			}

			// UI
			float ui_delta_time = delta_time * ui_time_scale_;
			ui_.Update(ui_delta_time);
			ui_coroutine_updater_.Update(ui_delta_time);

			// 演出用タイムスケール
			if (time_scale_from_script_ != 1.0f && time_scale_from_script_time_ > 0.0f)
			{
				time_scale_from_script_time_ -= delta_time;
				if (time_scale_from_script_time_ <= 0.0f)
				{
					ResetTimeScaleFromScirpt();
				}
			}
		}

		// -----------------------------------------------
		void RequireBattleClass(UniLuaHelper.LuaState lua)
		{
			lua.Require<UniLuaGlue.Battle.System>();
			lua.Require<UniLuaGlue.Battle.Character>();
			lua.Require<UniLuaGlue.Battle.Party>();
			lua.Require<UniLuaGlue.Battle.Sprite>();
			lua.Require<UniLuaGlue.Battle.Effect>();
			lua.Require<UniLuaGlue.Battle.CriSource>();
			lua.Require<UniLuaGlue.Battle.AnimationObject>();
			lua.Require<UniLuaGlue.Battle.Model>();

			ILuaState l = lua.lua_state;

			UniLuaHelper.Utility.CreateEnumLuaTable(l, typeof(Definitions.CharacterID));
			l.SetGlobal("CharacterID");

			UniLuaHelper.Utility.CreateEnumLuaTable(l, typeof(ModelLocator));
			l.SetGlobal("ModelLocator");

			UniLuaHelper.Utility.CreateEnumLuaTable(l, typeof(BattleDefinitions.RangeCompatibility));
			l.SetGlobal("RangeCompatibility");

			// SetField(-2) writes into the Battle table pushed here, with the wrapper on top of
			// it. Pop then removes the table to keep the Lua stack balanced.
			l.GetGlobal("Battle");
			UniLuaHelper.Utility.PushInstance(lua.lua_state, "Battle.Lua.BattleSystem", new Battle.Lua.BattleSystem(this));
			l.SetField(-2, "System");
			l.Pop(1);
		}

		// -----------------------------------------------
		public UISprite CreateSprite(string name)
		{
			if (sprite_root_ == null)
			{
				sprite_root_ = new GameObject("SpriteRoot");
				sprite_root_.transform.SetParent(transform_ui_root_, false);
				sprite_root_.layer = transform_ui_root_.gameObject.layer;
			}
			var sprite = NGUITools.AddSprite(sprite_root_, atlas_, name);
			var data = sprite.GetAtlasSprite();
			if (data != null)
			{
				sprite.SetDimensions(data.width, data.height);
			}
			return sprite;
		}

		/// <summary>
		/// Loading is asynchronous and registration happens in the callback, so IsRegistered stays
		/// false until the asset arrives. A null prefab registers nothing.
		/// </summary>
		public void LoadEffect(string name)
		{
			if (effect_pool_.IsRegistered(name))
			{
				return;
			}

			System.Action<GameObject> callback = (prefab) =>
			{
				if (prefab != null)
				{
					GameObject instance = GameObject.Instantiate(prefab) as GameObject;
					instance.name = prefab.name;
					instance.transform.SetParent(effect_original_root_, false);
					global::Utility.FindSetShader(instance.transform);
					effect_pool_.Register(name, instance);
				}
			};

			resources_.LoadAsset<GameObject>(name, callback);
		}

		/// <summary>
		/// Returns null when the pool has nothing for the name. Otherwise it resets the local
		/// transform so each spawn starts from a clean pose under its parent.
		/// </summary>
		public EffectObject SpawnEffect(string name)
		{
			EffectObject effect = effect_pool_.Spawn(name);
			if (effect != null)
			{
				effect.transform.localPosition = Vector3.zero;
				effect.transform.localRotation = Quaternion.identity;
				effect.transform.localScale = Vector3.one;
			}

			return effect;
		}

		// -----------------------------------------------
		public void PlayResultSE(string cue_name)
		{
			InternalStopBGM();
			if (result_se_ == null)
			{
				result_se_ = GameSystem.instance.cri_manager.PlaySE("battle_se", cue_name);
			}
		}

		/// <summary>
		/// Stops the held result SE, if any, and always restarts the BGM.
		/// </summary>
		public void StopResultSE()
		{
			if (result_se_ != null)
			{
				GameSystem.instance.cri_manager.StopSE(result_se_);
				result_se_ = null;
			}
			InternalPlayBGM();
		}

		/// <summary>
		/// On success, the callback is marked armed so OnDestroy defers unloading of the BGM bank
		/// to it.
		/// </summary>
		void InternalPlayBGM()
		{
			bool success = GameSystem.instance.cri_manager.PlayBGM("battle_bgm01", "battle01", new System.Action(bgm_callback_.Callback));
			if (success)
			{
				bgm_callback_.enable_callback_ = true;
				reserve_bgm_play_ = false;
			}
			else
			{
				reserve_bgm_play_ = true;
			}
		}

		void InternalStopBGM()
		{
			reserve_bgm_play_ = false;
			GameSystem.instance.cri_manager.StopBGM();
		}

		// -----------------------------------------------
		public void SetDoubleMiasmaDamageCamera(bool active)
		{
			if (enable_double_miasma_damage_camera_ != active)
			{
				enable_double_miasma_damage_camera_ = active;
				default_camera_.gameObject.SetActive(!enable_double_miasma_damage_camera_);
				double_miasma_damage_camera_.gameObject.SetActive(enable_double_miasma_damage_camera_);
			}
		}

		/// <summary>
		/// Clears clips and restores saved settings on every camera, whichever mode is active.
		/// </summary>
		public void StopCameraAnimation()
		{
			default_camera_.SetAnimationClip(null);
			default_camera_.LoadCameraSetting();
			for (int i = 0; i < double_miasma_damage_camera_.cameras.Length; ++i)
			{
				AnimationCamera camera = double_miasma_damage_camera_.cameras[i];
				camera.SetAnimationClip(null);
				camera.LoadCameraSetting();
			}
		}

		/// <summary>
		/// In double mode it returns true if any miasma camera is playing; otherwise only the
		/// default camera is checked.
		/// </summary>
		public bool CameraAnimationIsPlaying()
		{
			if (enable_double_miasma_damage_camera_)
			{
				for (int i = 0; i < double_miasma_damage_camera_.cameras.Length; ++i)
				{
					if (double_miasma_damage_camera_.cameras[i].is_playing)
					{
						return true;
					}
				}
			}
			else
			{
				if (default_camera_.is_playing)
				{
					return true;
				}
			}

			return false;
		}

		// -----------------------------------------------
		public Battle.UI.Damage SpawnDamageObject(Vector3 position, int damage, Camera use_camera = null)
		{
			if (use_camera == null)
			{
				use_camera = default_camera_.target_camera;
			}

			var local = use_camera.WorldToScreenPoint(position);
			local.z = 0.0f;
			Vector3 ui_position = camera_ui_.ScreenToWorldPoint(local);
			Battle.UI.Damage instance = ui_.SpawnDamageObject();
			instance.transform.position = ui_position;

			instance.Set(damage, ui_coroutine_updater_);
			return instance;
		}

		/// <summary>
		/// Takes the first prefab whose name matches. An instance without a Base component is
		/// deactivated, destroyed and reported as null.
		/// </summary>
		public Battle.UI.AnimationObject.Base CreateAnimationObject(string name)
		{
			GameObject prefab = animation_object_prefab_list_.Find(a => (a.name == name));
			if (prefab != null)
			{
				GameObject instance = GameObject.Instantiate(prefab) as GameObject;
				instance.name = prefab.name;
				Battle.UI.AnimationObject.Base component = instance.GetComponent<Battle.UI.AnimationObject.Base>();
				if (component != null)
				{
					component.transform.SetParent(transform_ui_root_, false);
					component.StartAnimation(ui_coroutine_updater_);
					return component;	// コルーチン終了でDestroy(自分自身がDestroyする)し、SkipGroup.AnimationObjectWaitを抜ける
				}
				else
				{
					// 強制削除
					instance.SetActive(false);
					GameObject.Destroy(instance);
				}
			}

			return null;
		}

		public Battle.UI.AnimationObject.Base CreateTitleAnimationObject()
		{
			return CreateAnimationObject(title_animation_object_name_);
		}

		/// <summary>
		/// Treats the first party as the winner and passes its characters to the ResultWin object.
		/// </summary>
		public Battle.UI.AnimationObject.Base CreateResultWinObject()
		{
			var component = CreateAnimationObject("ResultWin") as Battle.UI.AnimationObject.ResultWin;
			var party = parties_[0];
			component.SetWinnerName(party.characters);
			return component;
		}

		// -----------------------------------------------
		public void SetTimeScaleFromScript(float time_scale, float time, UniLuaHelper.LuaFunction callback)
		{
			ResetTimeScaleFromScirpt();
			time_scale_from_script_ = time_scale;
			time_scale_from_script_time_ = time;
			time_scale_from_script_reset_callback_ = callback;
		}

		/// <summary>
		/// The callback field is cleared before the call, so it runs only once. Because the scale
		/// fields are reset before the call, a new time scale set by the callback survives. Lua
		/// errors are only logged.
		/// </summary>
		public void ResetTimeScaleFromScirpt()
		{
			time_scale_from_script_ = 1.0f;
			time_scale_from_script_time_ = 0.0f;
			var func = time_scale_from_script_reset_callback_;
			if (func != null)
			{
				time_scale_from_script_reset_callback_ = null;
				func.Push(lua_.lua_state);
				string exception = UniLuaHelper.LuaFunction.CallFromStack(lua_.lua_state, 0, 0);
				if (!string.IsNullOrEmpty(exception))
				{
					Debug.Log(exception);
				}
				func.Dispose();
			}
		}

		public void SetBackgroundActive(bool active)
		{
			if (background_ != null)
			{
				background_.SetActive(active);
			}
		}

		// -----------------------------------------------
		void ApplyBattleKindData()
		{
			int index = Mathf.Clamp((int)server_response_.kind, 1, 21) - 1;
			var d = battle_kind_data_.data_[index];
			title_animation_object_name_ = d.animation_object_name_;
			background_asset_name_ = d.background_name_;
		}

		/// <summary>
		/// Parties are numbered by their position in the response. Duplicate character or support
		/// indices overwrite earlier entries in the dictionaries.
		/// </summary>
		void ApplyPartyData()
		{
			var sp = server_response_.parties;
			parties_ = new Party[sp.Length];
			character_dictionary_ = new Dictionary<int, Character>();
			support_character_dictionary_ = new Dictionary<int, SupportCharacter>();
			for (int i = 0; i < sp.Length; ++i)
			{
				var p = new Party(i, sp[i], master_data_, lua_.lua_state);
				parties_[i] = p;

				foreach (var c in p.characters)
				{
					character_dictionary_[c.index] = c;
				}

				foreach (var s in sp[i].supports)
				{
					support_character_dictionary_[s.index] = new SupportCharacter(p, s);
				}
			}
		}

		IEnumerator SystemCoroutine()
		{
			// プログレス表示
			loading_root_.SetActive(true);

			// 互換性のある仕様に対応させる
			ApplyBattleKindData();	// データの値が不正な場合は例外 -> データのバグなのでエラーが出れば修正すること
			ApplyPartyData();

			// データロード待ち
			yield return LoadCoroutine();

			// BGM
			InternalPlayBGM();

			// チュートリアル開始チェック
			var tutorial_coroutine = tutorial_.GetCoroutine(this, Tutorial.EventType.kInitialize);
			if (tutorial_coroutine != null)
			{
				yield return tutorial_coroutine;
			}

			// 初期シーンのオブジェクトをアクティブ
			if (background_ != null)
			{
				background_.SetActive(true);
			}

			// プログレス非表示
			loading_root_.SetActive(false);

			// UIの初期化(プレハブの中でAnimationCameraを使うのでカメラの初期化がされてないと表示が乱れるのでここで初期化)
			ui_.gameObject.SetActive(true);
			ui_.Initialize(character_icon_atlas_, ui_coroutine_updater_);
			ui_.on_skip += OnSkip;
			ui_.on_replay += OnReplay;
			ui_.on_next += OnNext;
			ui_.SetData(parties_);
			// Forces at least one pass of the main loop.
			replay_ = true;


			// メインループループ
			while(replay_)
			{
				replay_ = false;
				// Every pass, replays included, starts from the same seed.
				random_.seed = 1234567890;
				// A replay requested during MainLoop or Result loops again after the Result group
				// finishes.
				yield return StartSkipGroup<Battle.SkipGroup.MainLoop>();


			// リザルト用処理
			yield return StartSkipGroup<Battle.SkipGroup.Result>();
			}

			// リプレイボタンの表示
			if (cant_skip_and_replay_) {
				ui_.SetReplayButtonActive(false);
				ui_.SetNextButtonActive(false);
			}

			// 評価画面
			if (evaluation_parameter_ != null)
			{
				Evaluator.EvaluationResult evaluation_result;
				evaluation_result = Evaluator.Evaluate(server_response_, master_data_, evaluation_parameter_);
				var window = ui_.evaluation_window;
				System.Action window_on_click = null;
				window_on_click = () =>
				{
					window.on_click -= window_on_click;
					GameSystem.instance.cri_manager.PlaySE("common_se", "select");
				};
				window.on_click += window_on_click;
				window.Set(evaluation_result, coroutine_updater_);
				while (window.is_open)
				{
					yield return null;
				}
			}

			// アイテム獲得ウィンドウ
			var get_item_window = ui_.get_item_window;
			bool get_item_window_close = false;
			System.Action item_window_on_close = () =>
			{
				GameSystem.instance.cri_manager.PlaySE("common_se", "select");
			};
			System.Action item_window_on_closed = () =>
			{
				get_item_window_close = true;
			};
			get_item_window.on_close += item_window_on_close;
			get_item_window.on_closed += item_window_on_closed;

			var items = server_response_.rewards;
			for (int i = 0; i < items.Length; ++i)
			{
				var item = items[i];
				get_item_window.Set((Common.ItemIcon.ItemCategory)item.type, item.itemId, item.cnt);
				get_item_window_close = false;
				get_item_window.Open();

				while (!get_item_window_close)
				{
					yield return null;
				}
			}
			get_item_window.on_close -= item_window_on_close;
			get_item_window.on_closed -= item_window_on_closed;

			// ユーザーレベルUP
			var user_data = server_response_.userData;
			if(user_data.nowLv != user_data.newLv)
			{
				var user_level_up_root = GameSystem.instance.user_levelup_root;
				var window = user_level_up_root.GetUserLevelUpWindow;
				bool ok = false;

				EventDelegate.Callback ok_event_callback = null;
				ok_event_callback = new EventDelegate.Callback(() => {
					window.ok_event_callback -= ok_event_callback;
					ok = true;
				});
				window.ok_event_callback += ok_event_callback;
				user_level_up_root.Show(user_data.nowLv, user_data.newLv);

				while (!ok)
				{
					yield return null;
				}
			}

			// Reached only after all windows are closed.
			OnEnd();
		}


		// -----------------------------------------------
		public ScriptThread StartScript(LuaFunction function, Dictionary<string, object> additional_env = null, params object[] arguments)
		{
			return script_thread_manager_.Start(function, additional_env, arguments);
		}

		public void StopAllScript()
		{
			script_thread_manager_.StopAll();
		}

		/// <summary>
		/// Issues all loads first, then waits in stages: character scripts, their initialize
		/// scripts, and then all resources, before models are built.
		/// </summary>
		IEnumerator LoadCoroutine()
		{
			// リソース
			{
				string[] function_names = new string[]{
					"State/title.lua",
					"State/confront.lua",
					"State/start.lua",
					"State/down.lua",
					"State/regeneration.lua",
					"State/miasma_damage.lua",
					"State/result.lua",
				};
				{
					foreach (var name in function_names)
					{
						resources_.LoadScript(name, null);
					}
				}

				var character_function_names = Character.GetLuaFunctionNames();
				// The generator captures each character and index as parameters. A lambda written
				// inside the for loop would share the single loop variable i, and every callback
				// would see its final value.
				var callback_generator = new System.Func<Character, int, System.Action<LuaFunction>>((character, index) => {
					return new System.Action<LuaFunction>((function) => {
						character.lua_functions[index] = function;
					});
				});
				foreach (var c in parties_.SelectMany(a => a.characters))
				{
					for (int i = 0; i < character_function_names.Length; ++i)
					{
						resources_.LoadCharacterScript(c.animator_name, character_function_names[i], callback_generator(c, i));
					}
				}

				foreach (var name in effect_names_.list_)
				{
					LoadEffect(name);
				}

				// 1フレームに1つずつしか読み込めないので、短くするためにまとめて読み込んで置く
				// animation_clip
				{
					foreach (var name in camera_animation_names_.list_)
					{
						resources_.LoadCameraAnimationClip(name);
					}

					if (!string.IsNullOrEmpty(title_animation_object_name_)) {
						resources_.LoadAsset<GameObject>(title_animation_object_name_, (prefab) => {
							if (prefab != null)
							{
								animation_object_prefab_list_.Add(prefab);
							}
						});
					}

					if (!string.IsNullOrEmpty(background_asset_name_)) {
						resources_.LoadAsset<GameObject>(background_asset_name_, (prefab) => {
							if (prefab != null) {
								background_ = GameObject.Instantiate(prefab) as GameObject;
								global::Utility.FindSetShader(background_.transform);
								background_.name = "Background";
								background_.transform.parent = transform_3d_root_;
								background_.SetActive(false);
							}
						});
					}

					foreach (var c in parties_.SelectMany(a => a.characters))
					{
						resources_.LoadAvatarEquipment(c.body_asset_name);
						resources_.LoadAvatarEquipment(c.hair_asset_name);
						resources_.LoadAvatarEquipment(c.face_asset_name);
						if (!string.IsNullOrEmpty(c.weapon_asset_name))
						{
							resources_.LoadAvatarEquipment(c.weapon_asset_name);
						}

						resources_.LoadAnimatorController(c.body_animator_name);
						resources_.LoadAnimatorController(c.face_animator_name);

						if (!string.IsNullOrEmpty(c.extra_model_name))
						{
							resources_.LoadExtraModel(c.extra_model_name);
						}

						if (!string.IsNullOrEmpty(c.extra_model_animator_name))
						{
							resources_.LoadAnimatorController(c.extra_model_animator_name);
						}
					}

					// voicecueを取る為にfinal_idをロードしていたのをやめて、
					// 個別に取っていく
					yield return null;
					foreach (var c in parties_.SelectMany(a => a.characters))
					{
						c.SetVoiceCueDictionary(resources_.LoadVoiceCueSheet(c.asset_name));
					}


					resources_.LoadAsset<GameObject>("battle_character_icon", (asset) => {
						character_icon_atlas_ = asset.GetComponent<UIAtlas>();
					});
				}
			}

			// script_character
			{
				// Initialize scripts need the character scripts loaded first.
				while (resources_.is_character_script_loading)
				{
					yield return null;
				}

				// Runs each character's initialize script one at a time, in party order, with the
				// character's Lua table as "character" in its environment.
				foreach (var c in parties_.SelectMany(a => a.characters))
				{
					LuaFunction function = c.lua_functions[(int)Character.ScriptKind.kInitialize];
					if (function != null)
					{
						var script_env = new Dictionary<string, object>();
						script_env.Add("character", c.lua_table);
						yield return StartScript(function, script_env);
					}
				}
			}

			// Waits for all remaining loads, including effects, models, the background and the
			// icon atlas.
			while (resources_.is_loading)
			{
				yield return null;
			}

			// Each character gets a new instance of the shared character prefab under the 3D root
			// and starts hidden. An extra model is attached only when its prefab was loaded.
			foreach (var c in parties_.SelectMany(a => a.characters))
			{
				GameObject character_prefab = GameObject.Instantiate(character_prefab_.gameObject) as GameObject;
				character_prefab.transform.parent = transform_3d_root_;
				c.SetModel(character_prefab.transform, resources_);

				if (shadow_prefab_ != null)
				{
					c.SetShadowObject(shadow_prefab_);
				}

				c.visible = false;

				var extra_model_prefab = resources_.GetExtraModel(c.extra_model_name);
				var extra_model_animator = resources_.GetAnimatorController(c.extra_model_animator_name);

				if (extra_model_prefab != null)
				{
					Model extra_model = new Battle.Model(extra_model_prefab, extra_model_animator);
					extra_model.visible = false;
					extra_model.transform.SetParent(transform_3d_root_, false);
					c.SetExtraModel(extra_model);
				}
			}

			// Forces a collection once, after loading and before the battle starts.
			System.GC.Collect();
		}

		// -----------------------------------------------
		public Character GetCharacterByIndex(int index)
		{
			Character character;
			character_dictionary_.TryGetValue(index, out character);
			return character;
		}

		public SupportCharacter GetSupportCharacterByIndex(int index)
		{
			SupportCharacter support_character;
			support_character_dictionary_.TryGetValue(index, out support_character);
			return support_character;
		}

		// -----------------------------------------------
		void OnEnd()
		{
			if (!on_end_called_)
			{
				on_end_called_ = true;
				if (on_end != null)
				{
					on_end();
				}
			}

			on_end = null;
		}

		/// <summary>
		/// Replaces the current group. SystemCoroutine yields the returned group until it ends or
		/// is disposed.
		/// </summary>
		Battle.SkipGroup.Base StartSkipGroup<T>() where T : Battle.SkipGroup.Base, new()
		{
			skip_group_ = new T();
			skip_group_.Start(this, coroutine_updater_);
			return skip_group_;
		}

		/// <summary>
		/// Plays the skip sound only when a group was actually running.
		/// </summary>
		void SkipSkipGroup()
		{
			if (skip_group_ != null)
			{
				skip_group_.Dispose();
				skip_group_ = null;
				GameSystem.instance.cri_manager.PlaySE("common_se", "skip");
			}
		}

		void OnSkip()
		{
			// コールバックを呼ばない用にセット
			SkipSkipGroup();
		}

		// スキップ演出先でのキャラクターの向きなどを初期状態に戻す
		public void ResetAllCharacterForScript()
		{
			foreach (var c in parties_.SelectMany(a => a.characters))
			{
				c.ResetForScript();
			}
		}

		/// <summary>
		/// Only sets the flag; the main loop checks it after the Result group.
		/// </summary>
		void OnReplay()
		{
			replay_ = true;
			GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		}

		void OnNext()
		{
			// コールバックを呼ばない用にセット
			SkipSkipGroup();
		}

		// -----------------------------------------------
		void OnDestroy()
		{
			// スリープ解除
			Screen.sleepTimeout = SleepTimeout.SystemSetting;

			// 善後処理
			if (character_dictionary_ != null)
			{
				foreach(var i in character_dictionary_.Values)
				{
					i.StopVoice();
				}
				character_dictionary_ = null;
			}
			support_character_dictionary_ = null;

			if (parties_ != null)
			{
				foreach (var p in parties_)
				{
					p.Destroy();
				}
			}

			if (script_thread_manager_ != null)
			{
				script_thread_manager_.Dispose();
				script_thread_manager_ = null;
			}

			if (resources_ != null)
			{
				resources_.Dispose();
				resources_ = null;
			}

			if (effect_pool_ != null)
			{
				effect_pool_.Dispose();
				effect_pool_ = null;
			}

			// Safe before Lua is ready, because the callback is still null then.
			ResetTimeScaleFromScirpt();	// Lua側の参照放棄の為
			OnEnd();
			if (result_se_ != null)
			{
				GameSystem.instance.cri_manager.StopSE(result_se_);
				result_se_ = null;
			}
			GameSystem.instance.cri_manager.UnloadACB("battle_se");
			// If no BGM callback is armed, because playback never started or already ended, the
			// bank is unloaded right away. Otherwise the pending callback unloads it when it
			// fires.
			if (bgm_callback_ != null)
			{
				bgm_callback_.unload_ = true;
				if (!bgm_callback_.enable_callback_)
				{
					bgm_callback_.Callback();
				}
				bgm_callback_ = null;
			}
		}

		/// <summary>
		/// Carries state between this component and the BGM end callback, so the BGM bank is
		/// unloaded only once the callback is no longer pending.
		/// </summary>
		private class BGMCallback
		{
			public BGMCallback()
			{
			}

			public void Callback()
			{
				// BGMのCallbackはスレッドから呼ばれる
				enable_callback_ = false;

				if (unload_)
				{
					GameSystem.instance.cri_manager.UnloadACB("battle_bgm01");
					return;
				}
			}

			/// <summary>
			/// True while a started BGM's end callback has not yet run.
			/// </summary>
			public bool enable_callback_;
			/// <summary>
			/// Set only in OnDestroy; it tells Callback to unload the battle_bgm01 bank.
			/// </summary>
			public bool unload_;
		}
	}
}
