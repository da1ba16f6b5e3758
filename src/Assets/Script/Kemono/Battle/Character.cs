/*
 * Keeps one battle character's state, built from server data plus master data, and drives its
 * Unity model, animators, shadow, extra model, voice and Lua table. The constructor runs Set,
 * which fills the parameters and takes the snapshot that ResetParameter later restores. SetModel
 * must run before anything that uses the controllers it looks up, such as SetShadowObject,
 * ShowWeapon, SetAlpha, SetVisible on a shown model, or the locator lookups. Armor, max armor,
 * prana and miasma changes go through private setters that clamp the value, fire the matching
 * event and, for armor, move the owning Party's totals by the same difference. The animators are
 * disabled, so they only advance when Update is called with a delta time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniLua;
using UniLuaHelper;

namespace Battle
{
	// バトルキャラクター
	public class Character
	{
		/// <summary>
		/// The five kinds before kMax line up, in order, with the five file names returned by
		/// GetLuaFunctionNames. kMax sizes lua_functions_.
		/// </summary>
		public enum ScriptKind
		{
			kInitialize, // 初期化
			kLow,        // 通常攻撃１
			kMiddle,     // 通常攻撃２
			kHi,         // 通常攻撃３
			kMeteorArt,  // ドラマ終了後の、神子アドリビ攻撃。
			kMax,
		}

		private int index_; // パーティー上でのインデックス
		private Definitions.CharacterID character_id_; // キャラクターのID
		private string name_; // 名前
		private string asset_name_; // アセット名
		private string body_asset_name_; // 体のアセット名。衣装やモード切替に使用
		private string weapon_asset_name_; // 武器のアセット名。武器切替に使用
		private string animator_name_; // アニメーション名
		private int max_armor_; // 最大アーマー
		private int armor_; // 現在アーマー
		private int prana_; // プラーナ
		private Definitions.CharacterRange range_; // 射程
		private bool miasma_ = false; // 属性汚染。バッドステータスのように扱う。
		/// <summary>
		/// Holds one counter per skill effect parameter type, index 0 to 7. AddBufferEffect clamps
		/// the type into this range before it increments a counter.
		/// </summary>
		private int[] buffer_effects_ = new int[8]; // パラメータ直接操作タイプのスキルによるバフ/デバフの対象
		/// <summary>
		/// The saved_ fields are filled at the end of Set, and ResetParameter copies them back
		/// through the property setters.
		/// </summary>
		private int saved_max_armor_; // 最大アーマー保存用
		private int saved_armor_; // 現在アーマー保存用
		private int saved_prana_; // プラーナー保存用
		private int[] saved_buffer_effects_ = new int[8]; // バフ/デバフ保存用

		private Party party_; // 所属しているパーティー

		private Transform model_; // モデルのトランスフォーム
		private bool visible_; // 表示・非表示
		private float alpha_; // 透明度
		private CharaController chara_controller_; // キャラクター制御コンポーネント
		private ModelController model_controller_; // モデル制御コンポーネント
		private MotionController motion_controller_; // モーション制御コンポーネント
		private Animator animator_; // アニメーター
		/// <summary>
		/// Holds the full path hash of the state that PlayAnimation started.
		/// IsLastPlayAnimationPlaying compares the current state against it.
		/// </summary>
		private int last_play_animation_hash_; // 最後に再生したアニメーションのハッシュ
		private Animator face_animator_; // 表情制御アニメーター
		private CharacterShadow shadow_; // 本体の影
		private WeaponModelLocationInformation[] weapon_model_location_informations_; // 現在装備している武器モデルの取り付け情報

		private Model extra_model_; // 人形など、本体以外のモデルを制御する場合はこちらに入る
		private CriCueDictionary cue_dictionary_; // ADXキュー辞書
		private CriAtomSource voice_source_; // ボイスのソース

		private UniLuaHelper.LuaTable lua_table_; // Luaテーブル
		/// <summary>
		/// The constructor only allocates this array, with one slot per ScriptKind before kMax. Its
		/// slots are reached through the lua_functions property, and Destroy drops the array.
		/// </summary>
		private UniLuaHelper.LuaFunction[] lua_functions_; // Luaのコンパイル・ロード・バッチ済みの関数

		/// <summary>
		/// Set writes the fields directly, so the party totals are not adjusted and no handler can
		/// be attached yet. A Battle.Lua.Character wrapping this instance is pushed with
		/// PushInstance, and the table pulled from the Lua state is kept as lua_table_.
		/// </summary>
		public Character(Party party, ServerResponse.Character data, MasterData master_data, ILuaState lua)
		{
			party_ = party;
			Set(data, master_data);
			visible_ = true;
			UniLuaHelper.Utility.PushInstance(lua, "Battle.Lua.Character", new Battle.Lua.Character(this));
			lua_table_ = UniLuaHelper.LuaTable.Pull(lua);
			lua_functions_ = new UniLuaHelper.LuaFunction[(int)ScriptKind.kMax];
		}

		// アーマー最大値を変更する直前に呼び出し
		public event System.Action on_change_max_armor;

		// アーマーを変更する直前に呼び出し
		public event System.Action on_change_armor;

		// プラーナを変更する直前に呼び出し
		public event System.Action on_change_prana;

		// バフ・デバフ効果を追加した時に呼び出し
		public event System.Action<Definitions.SkillEffectParameterType> on_add_buffer_effect;

		// バフ・デバフ状態が変更された時呼び出し
		public event System.Action on_change_buffer_effects;

		// 属性汚染を変更する直前に呼び出し
		public event System.Action on_change_miasma;

		// パーティーでの並び順
		public int index
		{
			get{ return index_; }
		}

		// キャラクターのID
		public Definitions.CharacterID character_id
		{
			get{ return character_id_; }
		}

		// 名前
		public string name
		{
			get{ return name_; }
		}

		// アセットの名前
		public string asset_name
		{
			get{ return asset_name_; }
		}

		// 体アセットの名前
		public string body_asset_name
		{
			// The body name comes from the costume, not from the character, so a body asset named
			// abc becomes "ch_abc_body". Hair and face always use the character's asset name with
			// "_00".
			get{ return "ch_" + body_asset_name_ + "_body"; }
		}
		
		// 髪アセットの名前
		public string hair_asset_name
		{
			get{ return "ch_" + asset_name_ + "_00_hair"; }
		}

		// 顔アセットの名前
		public string face_asset_name
		{
			get{ return "ch_" + asset_name_ + "_00_face"; }
		}

		// 武器アセットの名前
		public string weapon_asset_name
		{
			get{ return weapon_asset_name_; }
		}

		// アニメーション名
		public string animator_name
		{
			get{ return animator_name_; }
		}

		// 体アセットのアニメーション名
		public string body_animator_name
		{
			// animator_name_ equals the asset name except for kHero, where Set appends the weapon
			// id, so the hero's body animator depends on the equipped weapon.
			get{ return "ch_" + animator_name_ + "_body_animator"; }
		}

		// 表情制御アニメーション名
		public string face_animator_name
		{
			get{ return "ch_" + animator_name_ + "_face_battle_animator"; }
		}

		// 追加モデルのアセット名
		public string extra_model_name
		{
			get
			{
				// Only kCamilla gets an extra doll model, and its name combines the asset name
				// with the weapon asset name. Every other character gets an empty string.
				if (character_id_ == Definitions.CharacterID.kCamilla)
				{
					return "ch_" + asset_name_ + "_doll_" + weapon_asset_name_;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		// 追加モデルのアニメーション名
		public string extra_model_animator_name
		{
			get
			{
				if (character_id_ == Definitions.CharacterID.kCamilla)
				{
					return "ch_" + asset_name_ + "_doll_animator";
				}
				else
				{
					return string.Empty;
				}
			}
		}

		// アーマー最大値
		public int max_armor
		{
			get{ return max_armor_; }
			// The setter goes through SetMaxArmor, which clamps the value, fires the event and
			// adjusts the party total.
			set{ SetMaxArmor(value); }
		}

		// アーマー値
		public int armor
		{
			get{ return armor_; }
			set{ SetArmor(value); }
		}

		// プラーナ値
		public int prana
		{
			get{ return prana_; }
			set{ SetPrana(value); }
		}

		// 射程
		public Definitions.CharacterRange range
		{
			get{ return range_; }
		}

		// 属性汚染状態
		public bool miasma
		{
			get{ return miasma_; }
			set{ SetMiasma(value); }
		}

		// バフ・デバフ状態
		public int[] buffer_effects
		{
			// This returns the live array, so writing into it skips on_change_buffer_effects.
			get{ return buffer_effects_; }
		}

		// 所属しているパーティー
		public Party party
		{
			get{ return party_; }
		}

		// モデルのトランスフォーム
		public Transform transform
		{
			get{ return model_; }
		}

		// 表示・非表示
		public bool visible
		{
			get{ return visible_; }
			set{ SetVisible(value); }
		}

		// 透明度
		public float alpha
		{
			get{ return alpha_; }
			set{ SetAlpha(value); }
		}

		// 追加モデル
		public Model extra_model
		{
			get{ return extra_model_; }
		}

		// Luaテーブル
		public UniLuaHelper.LuaTable lua_table
		{
			get{ return lua_table_; }
		}

		// コンパイル済みのLua関数
		public UniLuaHelper.LuaFunction[] lua_functions
		{
			get{ return lua_functions_; }
		}

		// キャラクターモデルの情報を設定する
		public void SetModel(Transform root, BattleResources resources)
		{
			// 基本的なコンポーネント情報を設定
			model_ = root;
			// Renames the root object to the character's name.
			model_.gameObject.name = name_;
			chara_controller_ = model_.GetComponent<CharaController>();
			model_controller_ = model_.GetComponent<ModelController>();
			motion_controller_ = model_.GetComponent<MotionController>();
			
			// モデルを生成
			AvatarEquipment body_equipment = resources.GetAvatarEquipment(body_asset_name);
			AvatarEquipment hair_equipment = resources.GetAvatarEquipment(hair_asset_name);
			AvatarEquipment face_equipment = resources.GetAvatarEquipment(face_asset_name);
			chara_controller_.CreateModel(body_equipment, hair_equipment, face_equipment);
			
			// 武器モデル読み込み
			AvatarEquipment weapon_equipment = resources.GetAvatarEquipment(weapon_asset_name);
			// A weapon is optional. When it exists, each of its parts records its model name and
			// locator, which GetWeaponLocatorTransform uses later to find the weapon object under
			// that locator.
			if (weapon_equipment != null)
			{
				chara_controller_.SetParts(weapon_equipment);
				weapon_model_location_informations_ = 
					weapon_equipment.model_parts_list.Select(a => {
						WeaponModelLocationInformation b = new WeaponModelLocationInformation();
						b.model_name_ = a.model.name;
						b.locator_ = a.locator;
						return b;
					}).ToArray();
			}
			
			// アニメーションコントローラ設定
			RuntimeAnimatorController body_animator = resources.GetAnimatorController(body_animator_name);
			if (body_animator != null)
			{
				chara_controller_.SetAnimatorController(body_animator);
			}
			RuntimeAnimatorController face_animator = resources.GetAnimatorController(face_animator_name);
			if (face_animator != null)
			{
				chara_controller_.SetFaceAnimatorController(face_animator);
			}
			
			// 本体アニメーターはルートモーションを有効にし、スクリプトからの更新のみにしておく。
			animator_ = FindBodyAnimator(model_.transform);
			if (animator_ != null)
			{
				animator_.applyRootMotion = true;
				animator_.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				animator_.enabled = false; // スクリプトからの更新のみにしておく。
				
				// アバター用スキンメッシュのwriteDefaultに対応する
				AvoidWriteDefaultBug.TransformData[] transform_data;
				
				// When the equipment has a body-type part with a model, the transform data is read
				// from the model of the first entry in model_parts_list and cached onto the
				// animator's transform. Otherwise it is read from the animator's own transform.
				ModelPartsObject body_parts = new List<ModelPartsObject>(body_equipment.model_parts_list).FirstOrDefault(a => a.type == ModelType.kBody);
				if (body_parts != null && body_parts.model != null)
				{
					transform_data = AvoidWriteDefaultBug.GetTransformData(body_equipment.model_parts_list[0].model);
					AvoidWriteDefaultBug.CacheTransform(animator_.transform, transform_data);
				}
				else
				{
					transform_data = AvoidWriteDefaultBug.GetTransformData(animator_.transform);
				}
				
				AvoidWriteDefaultBug avoid_write_default_bug = animator_.gameObject.AddComponent<AvoidWriteDefaultBug>();
				avoid_write_default_bug.SetData(transform_data);
			}
			
			// 表情制御アニメーターもスクリプトからの更新のみにしておく。
			face_animator_ = FindFaceAnimator(model_.transform);
			if (face_animator_ != null)
			{
				face_animator_.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				face_animator_.enabled = false; // スクリプトからの更新のみにしておく。
			}
			
			// Applies the visibility stored before the model existed: true from the constructor,
			// or a value set earlier through SetVisible.
			model_.gameObject.SetActive(visible_);
		}

		// キャラクター直下のモデルに影を付ける
		public void SetShadowObject(Transform prefab)
		{
			// The shadow is parented under the body locator with local values kept
			// (worldPositionStays false). Its CharacterShadow is then advanced from
			// Character.Update.
			GameObject shadow_model = UnityEngine.Object.Instantiate(prefab.gameObject) as GameObject;
			shadow_model.name = prefab.name;
			Transform body_transform = GetLocatorTransform(ModelLocator.kBody);
			shadow_model.transform.SetParent(body_transform, false);
			shadow_ = shadow_model.AddComponent<CharacterShadow>();
		}

		// 追加のモデルをセットする
		public void SetExtraModel(Model model)
		{
			extra_model_ = model;
		}

		// ADXキュー辞書をセットする
		public void SetVoiceCueDictionary(CriCueDictionary cue_dictionary)
		{
			cue_dictionary_ = cue_dictionary;
		}

		// 武器の表示・非表示を切り替える
		public void ShowWeapon(bool show)
		{
			chara_controller_.ShowWeapon(show);
		}

		// Luaスクリプト外から呼ばれた場合に初期化する
		public void ResetForScript()
		{
			// Returns the character to a hidden, fully opaque idle pose, with the extra model
			// hidden and no voice playing.
			SetVisible(false);
			SetAlpha(1.0f);
			PlayAnimation("idle");
			if (extra_model_ != null)
			{
				extra_model_.visible = false;
			}
			StopVoice();
		}

		// 対戦相手に向く姿勢をキャラ本体のモデルに適用する
		public void SetRotationLookAtOpponent()
		{
			transform.localRotation = party_.GetRotationLookAtOpponent();
			if (extra_model_ != null)
			{
				// Copies the body's rotation so the extra model faces the same way.
				extra_model_.transform.localRotation = transform.localRotation;
			}
		}

		// デルタ時間加算
		public void Update(float delta_time)
		{
			// The body, face and shadow only advance while the model is active in the hierarchy.
			// The extra model is updated regardless.
			if (model_ != null && model_.gameObject.activeInHierarchy)
			{
				if (animator_ != null && animator_.runtimeAnimatorController != null)
				{
					animator_.Update(delta_time);
				}
				if (face_animator_ != null && face_animator_.runtimeAnimatorController != null)
				{
					face_animator_.Update(delta_time);
				}
				if (motion_controller_ != null)
				{
					// A delta of zero (a pause) switches the motion controller off until a
					// positive delta arrives.
					motion_controller_.enabled = (delta_time > 0.0f);
				}
				if (shadow_ != null)
				{
					shadow_.Update(delta_time);
				}
			}
			if (extra_model_ != null)
			{
				extra_model_.Update(delta_time);
			}
		}

		// 破棄
		public void Destroy()
		{
			// Each field is set to null after it is released, so a second call does nothing. The
			// Lua functions are only dropped, while the table is disposed.
			if (model_ != null)
			{
				UnityEngine.Object.Destroy(model_.gameObject);
				model_ = null;
			}
			if (lua_functions_ != null)
			{
				lua_functions_ = null;
			}
			if (lua_table_ != null)
			{
				lua_table_.Dispose();
				lua_table_ = null;
			}
		}

		// バッファ状態を更新する
		private void AddBufferEffect(Definitions.SkillEffectParameterType parameter_type)
		{
			// Out-of-range types are counted at the nearest end, so type 9 increments slot 7.
			// on_add_buffer_effect receives the clamped type.
			parameter_type = (Definitions.SkillEffectParameterType)Mathf.Clamp((int)parameter_type, 0, 7);
			++buffer_effects_[(int)parameter_type];
			if (on_add_buffer_effect != null)
			{
				on_add_buffer_effect(parameter_type);
			}
			if (on_change_buffer_effects != null)
			{
				on_change_buffer_effects();
			}
		}

		// バフ・デバフ状態を保存する
		public void SaveBufferEffects()
		{
			// Copies all eight counters. LoadBufferEffects copies them back and then notifies
			// listeners.
			Array.Copy(buffer_effects_, saved_buffer_effects_, buffer_effects_.Length);
		}

		// バフ・デバフ状態を読み込む
		public void LoadBufferEffects()
		{
			Array.Copy(saved_buffer_effects_, buffer_effects_, buffer_effects_.Length);
			if (on_change_buffer_effects != null)
			{
				on_change_buffer_effects();
			}
		}

		// バフ・デバフ状態を全て効果なしの状態にする
		private void ClearBufferEffects()
		{
			Array.Clear(buffer_effects_, 0, buffer_effects_.Length);
			if (on_change_buffer_effects != null)
			{
				on_change_buffer_effects();
			}
		}

		// ステータスを保存状態に戻す
		public void ResetParameter()
		{
			// Goes through the setters so that events fire and party totals move. Max armor is
			// restored first so that armor is clamped against it: max 150 and armor 150, restored
			// to saved values 100 and 80, first clamps armor to 100 and then sets 80. The buff
			// counters are then zeroed, and the zeros become the new saved snapshot.
			max_armor = saved_max_armor_;
			armor = saved_armor_;
			prana = saved_prana_;
			miasma = false;
			ClearBufferEffects();
			SaveBufferEffects();
		}

		// スキル効果を反映させる
		public void SkillEffect(ServerResponse.SkillEffect effect)
		{
			if (effect == null)
			{
				return;
			}
			// Every non-null effect counts as one buff of its type. kArmor also raises both
			// values, with the maximum first so the armor ceiling already includes the gain: max
			// 100, armor 90 and value 20 give 120 and 110.
			AddBufferEffect(effect.effectParameter);
			
			if (effect.effectParameter == Definitions.SkillEffectParameterType.kArmor)
			{
				max_armor += effect.value;
				armor += effect.value;
			}
		}

		// キャラクター本体情報を設定する
		private void Set(ServerResponse.Character data, MasterData master_data)
		{
			index_ = data.index;
			character_id_ = data.characterId;
			name_ = data.name;
			max_armor_ = data.maxArmor;
			armor_ = data.armor;
			prana_ = data.prana;
			// The master tables are indexed directly by character, costume and weapon id. A null
			// entry leaves that name or range unchanged.
			MasterCharacterData character_data = master_data.characters_[(int)data.characterId];
			if (character_data != null)
			{
				asset_name_ = character_data.alphabetName;
			}
			MasterCharacterCostumeData character_costume_data = master_data.costumes_[data.costumeId];
			if (character_costume_data != null)
			{
				body_asset_name_ = character_costume_data.modelBody;
			}
			MasterCharacterWeaponsData character_weapons_data = master_data.weapons_[data.weaponId];
			if (character_weapons_data != null)
			{
				weapon_asset_name_ = character_weapons_data.modelData;
				range_ = (Definitions.CharacterRange)character_weapons_data.weaponType;
			}
			animator_name_ = asset_name_;
			// For the hero, an asset name x with weapon id 3 gives the animator name "x3".
			if (data.characterId == Definitions.CharacterID.kHero)
			{
				animator_name_ = asset_name_ + data.weaponId;
			}
			miasma_ = false;
			ClearBufferEffects();
			// The snapshot is taken after every field is set, so ResetParameter returns to these
			// starting values.
			saved_max_armor_ = max_armor_;
			saved_armor_ = armor_;
			saved_prana_ = prana_;
			SaveBufferEffects();
		}

		// アーマー最大値設定
		private void SetMaxArmor(int value)
		{
			// The maximum never drops below 1. The event fires after max_armor_ changes but before
			// the party total moves. SetArmor then clamps the current armor to the new cap, so max
			// 100 and armor 100 set to 60 subtract 40 from both party totals.
			value = Mathf.Max(1, value);
			if (max_armor_ != value)
			{
				int difference = value - max_armor_;
				max_armor_ = value;
				if (on_change_max_armor != null)
				{
					on_change_max_armor();
				}
				party_.max_armor += difference;
				SetArmor(armor_);
			}
		}

		// アーマー値設定
		private void SetArmor(int value)
		{
			// The party changes by the difference actually applied, so armor 30 set to -10 is
			// clamped to 0 and subtracts 30 from the party.
			value = Mathf.Clamp(value, 0, max_armor);
			if (armor_ != value)
			{
				int difference = value - armor_;
				armor_ = value;
				if (on_change_armor != null)
				{
					on_change_armor();
				}
				party_.armor += difference;
			}
		}

		// プラーナ値設定
		private void SetPrana(int value)
		{
			// Prana stays within 0 to 1000 and, unlike armor, has no party total.
			value = Mathf.Clamp(value, 0, 1000);
			if (prana_ != value)
			{
				prana_ = value;
				if (on_change_prana != null)
				{
					on_change_prana();
				}
			}
		}

		// 属性汚染設定
		private void SetMiasma(bool value)
		{
			if (miasma_ != value)
			{
				miasma_ = value;
				if (on_change_miasma != null)
				{
					on_change_miasma();
				}
			}
		}

		// キャラクターの表示・非表示を切り替える
		private void SetVisible(bool value)
		{
			// Before SetModel, only the flag is stored. When shown, the body animator is evaluated
			// at zero time, the springs are reset and the motion controller stays off until the
			// next Update with a positive delta.
			visible_ = value;
			if (model_ != null)
			{
				model_.gameObject.SetActive(visible_);
				if (visible_)
				{
					animator_.Update(0.0f);
					chara_controller_.ResetSpring();
					motion_controller_.enabled = false;
				}
			}
		}

		// キャラクターモデルのマテリアルにアルファ値を設定する
		private void SetAlpha(float alpha)
		{
			// Clamps to 0 to 1, and needs the controller set up by SetModel.
			alpha = Mathf.Clamp01(alpha);
			alpha_ = alpha;
			chara_controller_.SetAlpha(alpha);
		}

		// アニメーション再生
		public void PlayAnimation(string name)
		{
			int hash = Animator.StringToHash(name);
			if (animator_ != null)
			{
				// Resets the animator object's local transform, which root motion can move, before
				// each new clip.
				Transform trans = animator_.transform;
				trans.localPosition = Vector3.zero;
				trans.localRotation = Quaternion.identity;
				trans.localScale = Vector3.one;
				if (animator_.runtimeAnimatorController != null && animator_.HasState(0, hash))
				{
					// Starts at time 0, and Update(0) applies the pose at once, so the recorded
					// hash is that of the new state. A name with no matching state leaves the
					// previous animation and hash in place.
					animator_.Play(name, 0, 0.0f);
					animator_.Update(0.0f);
					last_play_animation_hash_ = animator_.GetCurrentAnimatorStateInfo(0).fullPathHash;
				}
			}
			// The face plays a state of the same name only when its controller has one. Otherwise
			// it is left unchanged.
			if (face_animator_ != null && face_animator_.runtimeAnimatorController != null && face_animator_.HasState(0, hash))
			{
				face_animator_.Play(name, 0, 0.0f);
				face_animator_.Update(0.0f);
			}
		}

		// 最後に再生したアニメーションが再生中かどうか。
		public bool IsLastPlayAnimationPlaying()
		{
			// Returns false with no controller, after a transition to another state, or once
			// normalizedTime reaches 1. A looping state is therefore reported as finished after
			// its first cycle.
			if (animator_ == null || animator_.runtimeAnimatorController == null)
			{
				return false;
			}
			AnimatorStateInfo state = animator_.GetCurrentAnimatorStateInfo(0);
			if (state.fullPathHash != last_play_animation_hash_)
			{
				return false;
			}
			return state.normalizedTime < 1.0f;
		}

		// ロケーターのトランスフォームを検索する
		public Transform GetLocatorTransform(ModelLocator locator_id)
		{
			Transform result = null;
			// Values outside the enum return null without asking the model controller.
			if (Enum.IsDefined(typeof(ModelLocator), locator_id))
			{
				result = model_controller_.GetLocator(locator_id);
			}
			return result;
		}

		// 武器モデルのロケーターのトランスフォームを検索する
		public Transform GetWeaponLocatorTransform(ModelLocator locator_id)
		{
			Transform result = null;
			if (weapon_model_location_informations_ != null)
			{
				// Only locators recorded in SetModel match. The result is the child under that
				// locator that is named after the weapon model.
				WeaponModelLocationInformation information = weapon_model_location_informations_.FirstOrDefault(a => a.locator_ == locator_id);
				if (information != null)
				{
					Transform locator = model_controller_.GetLocator(locator_id);
					result = locator.Find(information.model_name_);
				}
			}
			return result;
		}

		// ボイスを再生する。前に再生していたボイスがあれば、止めてから再生する
		public CriAtomSource PlayVoice(string name)
		{
			// When the cue name is unknown, the StopVoice just done leaves voice_source_ null, so
			// null is returned.
			StopVoice();
			CriCueData cue_data = cue_dictionary_.GetCueData(name);
			if (cue_data != null)
			{
				voice_source_ = GameSystem.instance.cri_manager.PlayVoice(cue_data.sheet_name, cue_data.name);
			}
			return voice_source_;
		}

		// ボイスを止める
		public void StopVoice()
		{
			if (voice_source_ != null)
			{
				GameSystem.instance.cri_manager.StopVoice(voice_source_);
				voice_source_ = null;
			}
		}

		// コンパイルしておくLuaファイル名一覧を返す
		public static string[] GetLuaFunctionNames()
		{
			// The order matches ScriptKind from kInitialize to kMeteorArt.
			return new string[]{"initialize.lua", "low.lua", "middle.lua", "hi.lua", "meteor_art.lua"};
		}
		
		// モデルからアニメーターコンポーネントを探す
		private static Animator FindBodyAnimator(Transform trans)
		{
			// Only direct children are checked, and the first Animator found is returned.
			foreach (Transform child in trans)
			{
				Animator body_animator = child.GetComponent<Animator>();
				if (body_animator != null)
				{
					return body_animator;
				}
			}
			return null;
		}
		
		// モデルから表情アニメーターコンポーネントを探す
		private static Animator FindFaceAnimator(Transform trans)
		{
			// The face animator is the Animator on the same object as the first FaceControl found
			// under the model.
			FaceControl component = trans.GetComponentInChildren<FaceControl>();
			if (component != null)
			{
				return component.GetComponent<Animator>();
			}
			return null;
		}

		/// <summary>
		/// Pairs a weapon part's model name with the locator it is attached to.
		/// </summary>
		private class WeaponModelLocationInformation
		{
			public string model_name_;
			public ModelLocator locator_;
		} // class WeaponModelLocationInformation
	} // class Character
} // namespace Battle
