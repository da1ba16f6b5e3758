/*
 * Plays one scripted attack between two characters, driven by Lua scripts. Initialize loads the SE
 * sheet, saves the camera, builds hidden roots and the effect pool, and starts Lua setup;
 * OnLuaInitialized then sets initialized_, which gates Update. StartSystem tears down any earlier
 * run, resets the flags and starts SystemCoroutine on coroutine_updater_. That coroutine builds
 * two one-character parties, runs LoadCoroutine, then runs the attacker's attack script until it
 * ends. Each Update advances the coroutines and then UpdateBattle, which ticks the parties, script
 * threads, effect pool and camera; StopSystem destroys what a run created and restores the camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniLuaHelper;
using Battle;

/**
* 冒険バトルシステム
*/
public class AdventureBattleSystem
: MonoBehaviour
{
	/**
	* ランダマイザー
	*/
	BattleRandom random_ = new BattleRandom();
	/// <summary>
	/// The Lua-side LuaMathRandom draws from this generator, so script randomness comes from the
	/// battle system.
	/// </summary>
	public BattleRandom random
	{
		get{return random_;}
	}

	// 初期化が始まった
	bool initializing_;

	// 初期化終了.
	bool initialized_;
	/// <summary>
	/// Set only in OnLuaInitialized; until then Update returns at once, so coroutines, scripts and
	/// the camera do not advance.
	/// </summary>
	public bool initialized{get{return initialized_;}}

	// リソース
	[SerializeField]
	Battle.BattleResources resources_;

	// Lua初期化ツール
	LuaStateInitializer lua_state_initializer_;

	// Lua state
	LuaState lua_;

	// ルート
	Transform root_;

	// エフェクトのオリジナルのルート
	Transform effect_original_root_;

	// エフェクトプール
	EffectPool effect_pool_;

	// キャラクターのルートプレハブ
	[SerializeField]
	Transform character_prefab_;

	// カメラアニメーション
	[SerializeField]
	AnimationCamera camera_;

	// 背景
	GameObject background_;

	// バトルキャラクター
	Battle.Party[] parties_;
	public Battle.Party[] parties
	{
		get{return parties_;}
	}

	// ローディング中
	bool loading_;
	public bool loading{get{return loading_;}}

	// システムコルーチン
	Battle.Updater.Coroutine system_coroutine_;
	/// <summary>
	/// StopSystem does not clear system_coroutine_, so after a stop this depends only on the
	/// coroutine's own running state.
	/// </summary>
	public bool running
	{
		get{
			return system_coroutine_ != null && system_coroutine_.running;
		}
	}

	// コルーチンの更新
	Battle.Updater.CoroutineUpdater coroutine_updater_ = new Battle.Updater.CoroutineUpdater();		

	// スクリプト実行スレッドマネージャー
	ScriptThreadManager script_thread_manager_ = new ScriptThreadManager();

	// バトル開始パラメーター
	AdventureBattleParameter parameter_;

	// ポーズ
	bool pause_ = false;

	// カメラ設定を上書き
	bool camera_overrided_ = false;

	// 再生時間をすっ飛ばす.
	bool skip_ = false;
	/// <summary>
	/// True only inside the fast-forward loop in SystemCoroutine; the Lua PlaySE reads it to stay
	/// silent while time is skipped.
	/// </summary>
	public bool skip{get{return skip_;}}

	// SEを鳴らさない
	bool dont_play_se_ = false;
	public bool dont_play_se
	{
		get{return dont_play_se_;}
		set{dont_play_se_ = value;}
	}

	// エフェクト
	[SerializeField] Battle.ScriptableObjectList.StringList effect_names_;

	// 開始通知
	public event System.Action on_start;

	/**
	* 停止通知
	*/
	public event System.Action on_stop;

	/**
	* 初期化
	*/
	public void Initialize()
	{
		// initializing_ is never cleared, so every call after the first does nothing, even before
		// Lua setup has finished.
		if(initializing_ == false){
			initializing_ = true;

			// Matched by UnloadACB in OnDestroy; PlaySE in the Lua wrapper plays cues from this
			// sheet.
			GameSystem.instance.cri_manager.LoadACB("battle_se");		// SE

			// カメラ設定のバックアップを取る.
			camera_.SaveCameraSetting();
				
			// ルート作成
			{
				// Root stays inactive until SystemCoroutine finishes loading. The background,
				// character models, extra models and the effect root hang under it, so all of them
				// are hidden together.
				var go = new GameObject("Root");
				go.SetActive(false);
				this.root_ = go.transform;
				this.root_.SetParent(this.transform, false);
			}

			// エフェクトのオリジナルのルート作成
			{
				// Loaded effect instances are kept under this inactive object and registered with
				// the pool.
				var go = new GameObject("EffectOriginalRoot");
				go.SetActive(false);
				this.effect_original_root_ = go.transform;
				this.effect_original_root_.transform.SetParent(this.transform, false);
			}

			// エフェクトプール作成
			effect_pool_ = new EffectPool();
			{
				// Under root_, so spawned effects share its visibility.
				var go = new GameObject("EffectRoot");
				Transform trans = go.transform;
				trans.SetParent(this.root_);
				effect_pool_.SetRootTransform(trans);
			}

			// スクリプト環境を作る.
			string[] path = new string[]{
				"LuaRoot/Root.lua",
				"LuaRoot/AdventureBattle/Root.lua"
			};
			// Setup is asynchronous and ends in OnLuaInitialized, which sets lua_. SystemCoroutine
			// reads lua_.lua_state, so a run needs this to have completed.
			this.lua_state_initializer_ = LuaStateInitializer.Start(this.gameObject, delegate(LuaState lua) {
				RequireAdventureBattleClass(lua);
			}, path, OnLuaInitialized);
		}
	}

	/**
	* ルア初期化完了
	*/
	void OnLuaInitialized()
	{
		// The initializer reference is dropped once its state has been taken over into lua_.
		initialized_ = true;
		lua_ = lua_state_initializer_.lua;
		lua_state_initializer_ = null;

		( resources_ as Battle.BattleResources ).Initialize(lua_.lua_state);
	}

	/**
	* クラスリクワイヤ
	*/
	void RequireAdventureBattleClass(LuaState lua)
	{
		// このあたりは、一度バインディングスクリプトを作ったマネージャーをリクワイヤしておけば
		// 勝手にリクワイヤされるのだが、敢えて明示的にしておく（自動リクワイヤでの問題を防ぐため）.
		lua.Require<UniLuaGlue.AdventureBattle.System>();
		lua.Require<UniLuaGlue.Battle.Character>();
		lua.Require<UniLuaGlue.Battle.Effect>();
		lua.Require<UniLuaGlue.Battle.Model>();

		// enumログ出力用
		UniLua.ILuaState l = lua.lua_state;
		// Each enum is exposed as a Lua global table of the same name, for log output.
		UniLuaHelper.Utility.CreateEnumLuaTable(l, typeof(Definitions.CharacterID));
		l.SetGlobal("CharacterID");
		UniLuaHelper.Utility.CreateEnumLuaTable(l, typeof(ModelLocator));
		l.SetGlobal("ModelLocator");
		UniLuaHelper.Utility.CreateEnumLuaTable(l, typeof(Battle.BattleDefinitions.RangeCompatibility));
		l.SetGlobal("RangeCompatibility");

		// スクリプト.
		UniLua.ILuaState temp_lua_state = lua.lua_state;
		// Pushes the AdventureBattle global, which must already be a table for the SetField below.
		temp_lua_state.GetGlobal("AdventureBattle");

		// Wraps this component so scripts reach it as AdventureBattle.System. SetField(-2) stores
		// the wrapper in the table one slot below it, and Pop(1) removes that table so the stack
		// is left as it was.
		UniLuaHelper.Utility.PushInstance(lua.lua_state, "AdventureBattle.Lua.AdventureBattleSystem", new AdventureBattle.Lua.AdventureBattleSystem(this));
		temp_lua_state.SetField(-2, "System");
		temp_lua_state.Pop(1);
	}

	/**
	* システム開始
	*/
	public void StartSystem(AdventureBattleParameter parameter)
	{
		// 念のため.
		StopSystem();

		// Per-run state is reset here, including camera_overrided_, so an override from an earlier
		// run does not carry over.
		loading_ = true;
		parameter_ = parameter;
		pause_ = false;
		camera_overrided_ = false;
		skip_ = false;
		dont_play_se_ = false;

		if(on_start != null){
			on_start();
		}

		// Driven by coroutine_updater_ from Update rather than by Unity's scheduler, so it
		// advances only after initialization.
		system_coroutine_ = coroutine_updater_.StartCoroutine(SystemCoroutine());
	}

	/**
	* システム停止
	*/
	public void StopSystem()
	{
		// No-op before the first StartSystem. Because system_coroutine_ is never reset, every
		// later call repeats the teardown and raises on_stop, including the call made by each
		// StartSystem.
		if(system_coroutine_ != null){
			// Hides everything under root_ before it is destroyed.
			root_.gameObject.SetActive(false);

			loading_ = false;

			// 背景を破棄
			if(background_ != null){
				Destroy(background_);
				background_ = null;
			}

			// キャラクターを破棄.
			if(this.parties_ != null){
				for(int i = 0 ; i < this.parties_.Length ; i++){
					if(this.parties_[i] != null){
						this.parties_[i].Destroy();
					}
				}
				this.parties_ = null;
			}

			// Stops SystemCoroutine along with any other coroutine; script threads are stopped on
			// the next line.
			coroutine_updater_.StopAllCoroutine();

			script_thread_manager_.StopAll();

			// カメラアニメーションのチェックの上書き
			camera_.SetAnimationClip(null);

			// カメラ設定をロード.
			camera_.LoadCameraSetting();

			if(on_stop != null){
				on_stop();
			}
		}
	}

	/**
	* ポーズ
	*/
	public void SetPause(bool pause)
	{
		pause_ = pause;
	}

	/**
	* システムコルーチン
	*/
	IEnumerator SystemCoroutine()
	{
		// マスターデータ
		var master_data_service = GameSystem.instance.master_data_service;
		// Built fresh for each run from the master data service tables.
		Battle.MasterData master_data = new Battle.MasterData();
		master_data.characters_ = master_data_service.masterCharacters;
		master_data.costumes_ = master_data_service.masterCharacterCostumes;
		master_data.weapons_ = master_data_service.masterCharacterWeapons;

		// パーティーの初期化
		this.parties_ = new Battle.Party[2];
		// Party index 0 is the attacker and 1 is the target; only the first character of each is
		// used below.
		this.parties_[0] = GetPartyFromParameter(0, parameter_.attacker, master_data, lua_.lua_state);
		this.parties_[1] = GetPartyFromParameter(1, parameter_.target, master_data, lua_.lua_state);

		// バトルに必要なものをロードする.
		yield return LoadCoroutine();

		// ルートを表示にする.
		root_.gameObject.SetActive(true);

		// 乱数シード初期化
		random_.seed = 1234567890;

		// 単発攻撃
		{
			// Slot 0 holds the initialize script, so an attack type maps to slot 1 + its enum
			// value (value 2 gives slot 3). This matches the slot LoadCoroutine filled.
			Battle.Character attacker = parties_[0].characters[0];
			UniLuaHelper.LuaFunction func = attacker.lua_functions[1+(int)parameter_.attack];
			// With no attack script loaded, the run only ends loading and finishes without playing
			// anything.
			if(func != null){
				Battle.Character target = parties_[1].characters[0];
				// The target is placed at the origin and made visible; LoadCoroutine left every
				// model hidden.
				target.SetRotationLookAtOpponent();
				target.transform.localPosition = Vector3.zero;
				target.visible = true;

				attacker.SetRotationLookAtOpponent();
				// Taken after turning to face the opponent, so the env receives the final facing
				// both through SetPositionRotation and under attacker_rotation.
				Quaternion attacker_rotation = attacker.transform.localRotation;

				// Variables visible to the attack script: both Lua tables, the reaction flags,
				// range compatibility, and whether this is a meteor art.
				Dictionary<string, object> env_dictionary = new Dictionary<string, object>();
				env_dictionary.Add("target", target.lua_table);
				env_dictionary.Add("avoid", parameter_.reaction == Definitions.AttackTargetReaction.kAvoid);
				env_dictionary.Add("guard", parameter_.reaction == Definitions.AttackTargetReaction.kGuard);
				env_dictionary.Add("attacker", attacker.lua_table);
				env_dictionary.Add("range_compatibility", Battle.BattleUtility.GetRangeCompatibility(attacker.range, target.range));
				env_dictionary.Add("meteor_art", (parameter_.attack == Definitions.AttackType.kMeteorArt));
				env_dictionary.Add("finish", false);
				env_dictionary.Add("continuous_attack", false);
				Battle.ScriptEnvDictionaryUtility.SetPositionRotation(env_dictionary, attacker_rotation);
				env_dictionary.Add("attacker_rotation", attacker_rotation);

				// Rotates camera paths by the attacker's facing, and mirrors them when the
				// attacker's party index is not 0.
				camera_.SetModSetting(attacker);
				// カメラ設定チェックしてあれば
				if(!camera_overrided_){
					// カメラ設定をロード.
					camera_.LoadCameraSetting();
				}
				// Overrides the mirroring set just above, so meteor-art camera paths always play
				// unmirrored.
				if(parameter_.attack == Definitions.AttackType.kMeteorArt){
					// 必殺技は反転しない
					camera_.mirror = false;
				}

				// The returned thread is awaited below so that the run lasts as long as the
				// script.
				ScriptThread thread = StartScript(func, env_dictionary);

				// 再生時間をストップまで飛ばす.
				if(parameter_.skip > 0.0f){
					// skip_ is raised so that Lua PlaySE stays silent while parameter_.skip
					// seconds are played in this frame.
					skip_ = true;
					// Steps UpdateBattle in 1/30 s ticks, about 15 for a skip of 0.5. Coroutines
					// are not ticked and pause is ignored here.
					const float one_flame = 1.0f / 30.0f;
					for(float time = parameter_.skip ; time > 0.0f ; time -= one_flame){
						UpdateBattle(one_flame);
					}
					skip_ = false;
				}

				// ローディング終了.
				loading_ = false;

				// running stays true until the attack script thread ends.
				yield return thread;
			}else{
				// ローディング終了.
				loading_ = false;
			}
		}
		yield return null;
	}

	/**
	* ロードコルーチン
	*/
	IEnumerator LoadCoroutine()
	{
		// コールバック生成
		string[] character_function_names = Battle.Character.GetLuaFunctionNames();
		// Each closure captures one character and slot, so an asynchronous script load writes into
		// the right lua_functions entry.
		System.Func<Battle.Character, int, Action<UniLuaHelper.LuaFunction>> callback_generator = delegate(Battle.Character character, int index) {
			return (UniLuaHelper.LuaFunction lambda_func) => {
				character.lua_functions[index] = lambda_func;
			};
		};

		// キャラクター初期化スクリプト.
		Battle.Character attacker = parties_[0].characters[0];
		Battle.Character target = parties_[1].characters[0];

		int initialize_index = 0;
		// Both characters get an initialize script (slot 0), but only the attacker gets an attack
		// script.
		resources_.LoadCharacterScript(attacker.animator_name, character_function_names[initialize_index], callback_generator(attacker, initialize_index));
		resources_.LoadCharacterScript(target.animator_name, character_function_names[initialize_index], callback_generator(target, initialize_index));
				
		// キャラクターアクションスクリプト
		int attack_index = 1+(int)parameter_.attack;
		resources_.LoadCharacterScript(attacker.animator_name, character_function_names[attack_index], callback_generator(attacker, attack_index));

		// エフェクト生成
		foreach(var effect_name in effect_names_.list_){
			// LoadEffect returns early for names already in the pool.
			LoadEffect(effect_name);
		}

		// 背景生成
		if(string.IsNullOrEmpty(parameter_.background) == false){
			// The background is instantiated only when the asset arrives, and is kept under root_.
			// A null asset leaves background_ null, and SetBackgroundActive then does nothing.
			resources_.LoadAsset<GameObject>(parameter_.background, delegate(GameObject asset) {
				if(asset != null){
					background_ = GameObject.Instantiate(asset) as GameObject;
					Utility.FindSetShader(background_.transform);
					background_.name = "Background";
					background_.transform.parent = root_;
				}
			});
		}

		// モデルの生成
		foreach(var character in parties_.SelectMany(a => a.characters)){
			// アットロード要求.
			resources_.LoadAvatarEquipment(character.body_asset_name);
			// These calls only queue loads; the is_loading wait below covers them. The weapon and
			// extra-model entries are optional and skipped when their names are empty.
			resources_.LoadAvatarEquipment(character.hair_asset_name);
			resources_.LoadAvatarEquipment(character.face_asset_name);
			if(string.IsNullOrEmpty(character.weapon_asset_name) == false){
				resources_.LoadAvatarEquipment(character.weapon_asset_name);
			}
			resources_.LoadAnimatorController(character.body_animator_name);
			resources_.LoadAnimatorController(character.face_animator_name);
			if(string.IsNullOrEmpty(character.extra_model_name) == false){
				resources_.LoadExtraModel(character.extra_model_name);
			}
			if(string.IsNullOrEmpty(character.extra_model_animator_name) == false){
				resources_.LoadAnimatorController(character.extra_model_animator_name);
			}
		}
		// Lets one frame pass after the load requests are queued.
		yield return null;

		// キャラクターボイスの読み込み.
		foreach(var character in parties_.SelectMany(a => a.characters)){
			// Voice cue sheets are attached right away, before any model exists.
			character.SetVoiceCueDictionary(resources_.LoadVoiceCueSheet(character.asset_name));
		}

		// キャラクタースクリプトのロード待ち.
		while(resources_.is_character_script_loading){
			yield return null;
		}

		// キャラクタースクリプト
		foreach(var character in parties_.SelectMany(a => a.characters)){
			// Initialize scripts run one character at a time, each awaited before the next;
			// characters without one are skipped.
			LuaFunction func = character.lua_functions[0];
			if(func != null){
				// スクリプト環境作成
				Dictionary<string, object> script_env = new Dictionary<string, object>();
				script_env.Add("character", character.lua_table);

				// 初期化スクリプト走らせてキャラクターを生成する.
				yield return StartScript(func, script_env);
			}
		}

		// モデルアセットのロード待ち
		while(resources_.is_loading){
			yield return null;
		}

		// モデルの生成
		foreach(var character in parties_.SelectMany(a => a.characters)){
			// Each character gets its own prefab instance under the inactive root, and stays
			// hidden until the attack setup shows it.
			GameObject character_prefab = GameObject.Instantiate(character_prefab_.gameObject) as GameObject;
			character_prefab.transform.parent = root_;
			character.SetModel(character_prefab.transform, resources_);
			character.visible = false;

			// エクストラモデルの生成
			GameObject extra_model_prefab = resources_.GetExtraModel(character.extra_model_name);
			RuntimeAnimatorController extra_model_animator = resources_.GetAnimatorController(character.extra_model_animator_name);
			if(extra_model_prefab != null){
				Battle.Model extra_model = new Battle.Model(extra_model_prefab, extra_model_animator);
				extra_model.visible = false;
				extra_model.transform.SetParent(root_, false);
				character.SetExtraModel(extra_model);
			}
		}

		// ガーベージを集めよーか
		System.GC.Collect();

		yield return null;
	}

	/**
	* スクリプト開始
	*/
	public Battle.ScriptThread StartScript(UniLuaHelper.LuaFunction function, Dictionary<string, object> additional_env, params object[] arguments)
	{
		// Threads started here are advanced in UpdateBattle and stopped by StopSystem; Lua reaches
		// it through the wrapper as well.
		return script_thread_manager_.Start(function, additional_env, arguments);
	}

	/**
	* エフェクトのロード
	*/
	public void LoadEffect(string name)
	{
		// The check only sees finished loads, so two calls made before the first load completes
		// both request the asset.
		if(this.effect_pool_.IsRegistered(name)){
			return;
		}

		Action<GameObject> callback = null;
		// A null asset is ignored, so the name stays unregistered. The instance keeps the asset's
		// name, stays inactive under effect_original_root_, and is registered under the requested
		// name.
		callback = delegate(GameObject asset) {
			if(asset != null){
				GameObject new_effect = GameObject.Instantiate(asset) as GameObject;
				new_effect.name = asset.name;
				new_effect.transform.SetParent(this.effect_original_root_, false);
				Utility.FindSetShader(new_effect.transform);		// シェーダーの整合性とって
				this.effect_pool_.Register(name, new_effect);	// プールに登録
			}
		};
		resources_.LoadAsset<GameObject>(name, callback);
	}

	/**
   * エフェクトの生成
   */
	public EffectObject SpawnEffect(string name)
	{
		// The pool's result is returned unchanged, and a transform reset happens only when it is
		// not null.
		var effect = this.effect_pool_.Spawn(name);

		if(effect != null){
			// 移動やらしなくていいいか.
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localRotation = Quaternion.identity;
			effect.transform.localScale = Vector3.one;
		}

		return effect;
	}

	/**
	* カメラアニメーションのロード
	*/
	public void LoadCameraAnimation(string name)
	{
		resources_.LoadCameraAnimationClip(name);
	}

	/**
	* カメラアニメーション再生
	*/
	public void PlayCameraAnimation(string name)
	{
		// Once an override is active, script camera cuts are ignored until the next StartSystem.
		if(camera_overrided_){
			return;
		}

		// The clip must have been loaded through LoadCameraAnimation; an unknown name leaves the
		// current clip playing.
		AnimationClip clip = resources_.GetCameraAnimationClip(name);
		if(clip != null){
			camera_.SetAnimationClip(clip);
		}
	}

	/**
	* カメラ設定上書き
	*/
	public void PlayCameraAnimationOverride(AnimationClip clip)
	{
		// Restores the saved settings before the clip plays, and blocks later PlayCameraAnimation
		// calls.
		camera_overrided_ = true;
		camera_.LoadCameraSetting();
		camera_.SetAnimationClip(clip);
	}

	/// <summary>
	/// Sets the same override flag but writes the camera directly. A clip that is still playing
	/// keeps overwriting these values on each camera update.
	/// </summary>
	public void SetCameraSettingOverride(Vector3 position, Quaternion rotation, float fov, float near, float far)
	{
		// 上書きがあることを覚える
		camera_overrided_ = true;

		// カメラ設定取り直す
		camera_.LoadCameraSetting();

		// カメラ位置上書き
		var camera = camera_.target_camera;
    var kuja = camera.transform;

		kuja.localPosition = position;
    kuja.localRotation = rotation;
    camera.fieldOfView = fov;
    camera.nearClipPlane = near;
    camera.farClipPlane = far;
	}

	/**
	* 背景の表示非表示
	*/
	public void SetBackgroundActive(bool active)
	{
		// background_dont_hide makes every call show the background.
		if(parameter_.background_dont_hide){
			// 常にアクティブ
			active = true;
		}

		// Does nothing until the background has loaded.
		if(background_ != null){
			background_.SetActive(active);
		}
	}

	/**
	* パラメーターからパーティーを作成
	*/
	static Battle.Party GetPartyFromParameter(int index, AdventureBattleParameter.Character parameter_character, Battle.MasterData master_data, UniLua.ILuaState lua)
	{
		// Wraps one character in the same party shape the battle code builds from a server
		// response.
		Battle.ServerResponse.Party server_party = new Battle.ServerResponse.Party();
		Battle.ServerResponse.Character server_character = new Battle.ServerResponse.Character();
		
		// server_character.
		server_character.index = index;
		server_character.characterId = parameter_character.character_id;
		// Indexed by character id. A null entry gives a fallback name, such as "character12" for
		// id 12.
		MasterCharacterData character_master_data = master_data.characters_[(int)parameter_character.character_id];
		server_character.name = character_master_data != null ? (character_master_data.characterFirstName) : "character" + ((int)parameter_character.character_id);
		server_character.weaponId = parameter_character.weapon_id;
		server_character.costumeId = parameter_character.costume_id;
		// Armor starts full at 1.
		server_character.maxArmor = 1;
		server_character.armor = server_character.maxArmor;
		server_character.prana = 0;	// おそらく
		
		server_party.characters = new Battle.ServerResponse.Character[]{
			server_character,
		};

		return new Party(index, server_party, master_data, lua);
	}

	//--------------------------------------------------------------

	/**
	* 更新
	*/
	void Update()
	{
		// Each frame advances the battle by a fixed 1/30 s, whatever Time.deltaTime is.
		Update(1.0f / 30.0f);
	}

	/**
	* 更新
	*/
	void Update(float delta_time)
	{
		// 未初期化.
		if(initialized_ == false){
			return;
		}

		// Coroutines get the unpaused delta, so loading and waiting go on while paused; only
		// UpdateBattle receives 0.
		coroutine_updater_.Update(delta_time);

		// ポーズ
		if(pause_){
			delta_time = 0.0f;
		}

		UpdateBattle(delta_time);
	}

	/*
	* バトル本体の更新
	*/
	void UpdateBattle(float delta_time)
	{
		// バトルキャラクター
		if(parties_ != null){
			// parties_ is null before the first run and after StopSystem.
			for(int i = 0 ; i < parties_.Length ; i++){
				this.parties_[i].Update(delta_time);
			}
		}
	
		// スレッド稼働中.
		script_thread_manager_.Update(delta_time);

		// エフェクト
		effect_pool_.Update(delta_time);

		// カメラ更新.
		camera_.Update(delta_time);
	}

	/**
	* 破棄
	*/
	void OnDestroy()
	{
		// StopSystem runs first so parties, scripts and the camera are released before their
		// managers are disposed.
		StopSystem();

		if(this.script_thread_manager_ != null){
			this.script_thread_manager_.Dispose();
			this.script_thread_manager_ = null;
		}

		if(resources_ != null){
			resources_.Dispose();
			resources_ = null;
		}

		if(effect_pool_ != null){
			effect_pool_.Dispose();
			effect_pool_ = null;
		}

		GameSystem.instance.cri_manager.UnloadACB("battle_se");		// SE
	}
}
