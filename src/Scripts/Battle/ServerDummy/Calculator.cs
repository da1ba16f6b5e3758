/*
 * Stands in for server-side battle resolution. It turns party input into a server-response shape
 * with generated master records, and it mutates per-character calculation state through attacks,
 * damage, miasma spread and skill buffs. Attack builds a damage rate from the range matchup,
 * guard, the target's received-damage multiplier and a random spread, then hands the result to
 * Damage, which drains both the character's armor and its party's pooled armor, and then to
 * CheckMiasma. Skill effects are filtered by timing and a percentage roll, then funnelled into one
 * overload that adds to the additive parts and multiplies the multiplicative parts of the buffered
 * parameters. Every random draw uses a caller-supplied System.Random, so the order of calls
 * decides the outcome for a seeded instance.
 */
using System.Linq;

namespace Battle.ServerDummy
{
	/// <summary>
	/// バトルサーバ解決ロジック代替クラス
	/// </summary>
	public static class Calculator
	{
		/// <summary>
		/// パーティ情報取得
		/// </summary>
		private static void GetResultParties(CalculationResult result, CalculatePartyData[] parties)
		{
			// These three lists collect master records across every party. Character and weapon
			// records are deduplicated by their id string, but costume records are not.
			var master_characters = new System.Collections.Generic.List<WebClient.Struct.MasterCharaData>();
			var master_costumes = new System.Collections.Generic.List<WebClient.Struct.CharacterCostumeData>();
			var master_weapons = new System.Collections.Generic.List<WebClient.Struct.CharacterWeaponData>();

			var server_response_parties = new ServerResponse.Party[parties.Length];

			for (var i = 0; i < parties.Length; i++)
			{
				var party = parties[i];

				var party_data = new ServerResponse.Party();
				server_response_parties[i] = party_data;

				var characters = new ServerResponse.Character[party.characters_.Length];
				party_data.characters = characters;

				for (var j = 0; j < party.characters_.Length; j++)
				{
					var character_data = party.characters_[j];

					var character = new ServerResponse.Character();
					characters[j] = character;

					character.index = character_data.index_;
					character.characterId = character_data.data_.id_;
					character.name = character_data.data_.name_;
					// Weapon and costume ids start as the slot index, which gives each slot its
					// own synthetic id. For example, index 3 yields costume "3" and weapon "3"
					// unless a weapon override replaces the weapon id below.
					character.weaponId = character.index;
					character.costumeId = character.index;
					character.maxArmor = character_data.max_armor_.value;
					// Armor starts full, at the computed maximum.
					character.armor = character.maxArmor;
					character.prana = character_data.prana_;

					{
						var character_id = (int)character_data.data_.id_;
						// Deduplicating by character id means the same character in both parties
						// yields one master entry, and the asset name from its first occurrence
						// wins.
						if (master_characters.Any(a => a.characterId == character_id.ToString()) == false)
						{
							var master_chara = new WebClient.Struct.MasterCharaData();
							master_chara.characterId = character_id.ToString();
							master_chara.alphabetName = character_data.data_.asset_name_;

							master_characters.Add(master_chara);
						}
					}

					{
						// This record is appended without a duplicate check, so two characters
						// sharing an index would each add a costume with the same id.
						var costume_data = new WebClient.Struct.CharacterCostumeData();
						costume_data.costumeId = character.costumeId.ToString();
						costume_data.modelBody = character_data.data_.body_asset_name_;

						master_costumes.Add(costume_data);
					}

					// A negative override means no override. An override of zero or more replaces
					// the index-based weapon id, which lets several characters point at one weapon
					// record.
					if (character_data.data_.weapon_id_override_ >= 0)
					{
						character.weaponId = character_data.data_.weapon_id_override_;
					}

					{
						var weapon_id = character.weaponId;
						// When weapon ids collide, the first character seen supplies the model and
						// weapon type for that record.
						if (master_weapons.Any(a => a.weaponId == weapon_id.ToString()) == false)
						{
							var weapon_data = new WebClient.Struct.CharacterWeaponData();
							weapon_data.weaponId = weapon_id.ToString();
							weapon_data.modelData = character_data.data_.weapon_asset_name_;
							// The weapon type stores the character's numeric range value as a
							// string.
							weapon_data.weaponType = ((int)character_data.data_.range_).ToString();

							master_weapons.Add(weapon_data);
						}
					}
				}

				var supports = new ServerResponse.SupportCharacter[party.support_characters_.Length];
				party_data.supports = supports;

				for (var j = 0; j < party.support_characters_.Length; j++)
				{
					var support_character_data = party.support_characters_[j];

					var support = new ServerResponse.SupportCharacter();
					supports[j] = support;

					support.index = support_character_data.index_;
					support.characterId = support_character_data.data_.id_;
				}
			}

			// This dereferences result.master_data_, so the caller must already have created it or
			// a NullReferenceException follows.
			result.server_response_.parties = server_response_parties;

			var master_data = result.master_data_;
			master_data.characters_ = new MasterCharacters(master_characters.ToArray());
			master_data.costumes_ = new MasterCharacterCostumes(master_costumes.ToArray());
			master_data.weapons_ = new MasterCharacterWeapons(master_weapons.ToArray());
		}

		/// <summary>
		/// 行動可能なキャラクタを取得
		/// </summary>
		private static CalculateCharacterData[] GetActableCharacter(CalculateCharacterData[] characters)
		{
			// A character counts as able to act while it has armor left. It also counts if it
			// carries the regeneration flag, so a regenerating character stays in the list even at
			// zero armor.
			return characters.Where(a => (a.armor_ > 0 || (a.data_.flags_ & Definitions.CharacterFlag.kRegeneration) != 0)).ToArray();
		}

		/// <summary>
		/// 通常攻撃の攻撃タイプをランダムで取得
		/// </summary>
		public static Definitions.AttackType GetRandomNormalAttackType(System.Random random)
		{
			var types = new Definitions.AttackType[]
			{
				Definitions.AttackType.kLow,
				Definitions.AttackType.kMiddle,
				Definitions.AttackType.kHi,
			};

			// Random.Next(3) returns 0 to 2, so each of the three types is equally likely.
			return types[random.Next(types.Length)];
		}

		/// <summary>
		/// 攻撃
		/// </summary>
		private static void Attack(CalculationParameterData parameter, CalculateCharacterData attacker, CalculateCharacterData target, bool guard, System.Random random, ServerResponse.AttackLog.Attacker log_attacker)
		{
			var value = attacker.attack_.value;

			var damage_rate = 1.0f;

			// Rows are the attacker's range and columns the target's range. The diagonal is
			// neutral, and each row holds one weak and one resist entry in a cycle. For example,
			// attacker range 0 against target range 1 uses weak_damage_rate_. Range values outside
			// 0 to 2 throw IndexOutOfRangeException.
			var damage_rates = new float[,]
			{
				{ 1.0f, parameter.weak_damage_rate_, parameter.resist_damage_rate_ },
				{ parameter.resist_damage_rate_, 1.0f, parameter.weak_damage_rate_ },
				{ parameter.weak_damage_rate_, parameter.resist_damage_rate_, 1.0f },
			};
			var type_damage_rate = damage_rates[(int)attacker.data_.range_, (int)target.data_.range_];
			damage_rate *= type_damage_rate;

			if (guard)
			{
				damage_rate *= parameter.guard_damage_rate_;
			}
			else
			{
				// Only unguarded hits give the target prana, capped at 1000. The log still records
				// the full nominal gain even when the cap clipped it.
				target.prana_ = UnityEngine.Mathf.Min(target.prana_ + parameter.on_damage_get_prana_, 1000);

				log_attacker.targetPrana = parameter.on_damage_get_prana_;
			}

			damage_rate *= target.receive_damage_.multiplication_value;
			// The spread factor lies in [0.9, 1.1).
			damage_rate *= 0.9f + ((float)random.NextDouble() * 0.2f);

			// Worked example: attack 100, weak rate 1.5, no guard, received-damage multiplier 1.0
			// and spread 1.0 give floor(150) = 150 damage.
			value = UnityEngine.Mathf.FloorToInt((float)value * damage_rate);

			Damage(target, value);

			// The log holds the computed damage, not the possibly smaller amount Damage actually
			// removed from armor.
			log_attacker.damage = value;

			// Miasma is checked after damage, so it applies even when the hit reduced armor to
			// zero.
			CheckMiasma(attacker, target, log_attacker);
		}

		/// <summary>
		/// ダメージ
		/// </summary>
		private static void Damage(CalculateCharacterData target, int damage)
		{
			// Damage is clamped to the character's remaining armor, so the party pool never loses
			// more than the character had. For example, armor 30 against damage 50 takes 30 from
			// the party and leaves the character at 0.
			if (target.armor_ > damage)
			{
				target.party_.armor_ -= damage;
				target.armor_ -= damage;
			}
			else
			{
				target.party_.armor_ -= target.armor_;
				target.armor_ = 0;
			}
		}

		/// <summary>
		/// 瘴気チェック
		/// </summary>
		private static void CheckMiasma(CalculateCharacterData attacker, CalculateCharacterData target, ServerResponse.AttackLog.Attacker log_attacker)
		{
			// Miasma is sticky: once a side is infected it is not recomputed, and its log field is
			// written only on the check where it was still false.
			if (attacker.miasma_ == false)
			{
				// The attacker becomes infected when the target has kInvade and the attacker lacks
				// it, because ~attacker & target & kInvade is then non-zero.
				attacker.miasma_ = (((~(int)attacker.data_.flags_ & (int)target.data_.flags_ & (int)Definitions.CharacterFlag.kInvade) == 0) == false);

				log_attacker.miasma = attacker.miasma_ ? 1 : 0;
			}

			if (target.miasma_ == false)
			{
				// The same test is mirrored here, so a target without kInvade is infected by an
				// attacker that has it.
				target.miasma_ = (((~(int)target.data_.flags_ & (int)attacker.data_.flags_ & (int)Definitions.CharacterFlag.kInvade) == 0) == false);

				log_attacker.targetMiasma = target.miasma_ ? 1 : 0;
			}
		}

		/// <summary>
		/// スキル（条件：バトル種別でフィルター）
		/// </summary>
		private static SkillData[] GetSkillDataBattleKindFiltered(SkillData[] skill_data, Definitions.BattleKind battle_kind)
		{
			// battle_kind_ is a bitmask in which bit n allows battle kind n. For example, mask
			// 0b110 keeps skills for kinds 1 and 2.
			return skill_data.Where(a => (((int)a.battle_kind_ & (1 << (int)battle_kind)) == 0) == false).ToArray();
		}

		/// <summary>
		/// スキル（キャラクタの（自）戦闘開始時）
		/// </summary>
		private static void SkillEffect_OnStart(CalculateCharacterData character, SkillData[] skills, System.Random random, System.Collections.Generic.List<ServerResponse.SkillEffect> skill_list)
		{
			foreach (var skill in skills.Where(a => a.timing_ == SkillData.EffectTiming.kStart))
			{
				// Next(0, 100) returns 0 to 99, so probability 100 always fires, 0 never fires,
				// and 30 fires on 30 of the 100 possible rolls.
				if (skill.probability_ > random.Next(0, 100))
				{
					SkillEffect(character, skill, random, skill_list);
				}
			}
		}

		/// <summary>
		/// スキル
		/// </summary>
		private static void SkillEffect(CalculateCharacterData character, SkillData skill, System.Random random, System.Collections.Generic.List<ServerResponse.SkillEffect> skill_list)
		{
			// The log entry is added before CheckSkillFilter runs, so a skill that wins its roll
			// is logged even if the range filter then blocks its effect.
			var skill_result = new ServerResponse.SkillEffect();
			skill_result.index = character.index_;
			skill_result.effectParameter = skill.parameter_type_;
			skill_result.target = character.index_;
			skill_list.Add(skill_result);

			SkillEffect(character, skill);
		}

		/// <summary>
		/// スキル（自）
		/// </summary>
		private static void SkillEffect(CalculateCharacterData target, SkillData.EffectTiming timing, System.Random random, System.Collections.Generic.List<ServerResponse.SkillEffect> skill_list, System.Collections.Generic.List<ServerResponse.SupportEffect> support_list)
		{
			// Equip skills, then badge skills, then friend support skills each consume random
			// draws in this order. Reordering these calls changes the result for a seeded Random.
			SkillEffect(target, target.equip_skill_, timing, random, skill_list);
			SkillEffect(target, target.badge_skill_, timing, random, skill_list);
			FriendSupportSkillEffect(target, timing, random, support_list);
		}

		/// <summary>
		/// スキル
		/// </summary>
		private static void SkillEffect(CalculateCharacterData target, SkillData[] skills, SkillData.EffectTiming timing, System.Random random, System.Collections.Generic.List<ServerResponse.SkillEffect> skill_list)
		{
			// Each matching skill gets its own independent roll, with the same 0 to 99 comparison
			// as the start-timing path.
			foreach (var skill in skills.Where(a => a.timing_ == timing))
			{
				if (skill.probability_ > random.Next(0, 100))
				{
					var skill_result = new ServerResponse.SkillEffect();
					skill_result.index = target.index_;
					skill_result.effectParameter = skill.parameter_type_;
					skill_result.target = target.index_;
					skill_list.Add(skill_result);

					SkillEffect(target, skill);
				}
			}
		}

		/// <summary>
		/// スキル
		/// </summary>
		private static void SkillEffect(CalculateCharacterData target, SkillData skill)
		{
			// The effect applies only when the target's range bit is set in the skill's range
			// mask.
			if (CheckSkillFilter(target, skill))
			{
				SkillEffect(target, skill.parameter_type_, skill.additional_value_, skill.multiplication_value_);
			}
		}

		/// <summary>
		/// スキル
		/// </summary>
		private static void SkillEffect(CalculateCharacterData target, Definitions.SkillEffectParameterType parameter_type, int additional_value, float multiplication_value)
		{
			// Repeated effects accumulate: additive values sum and multiplicative values compound,
			// so two 1.2 multipliers give 1.44. Types not listed here have no effect.
			switch (parameter_type)
			{
				case Definitions.SkillEffectParameterType.kAttack:
					{
						target.attack_.additional_value += additional_value;
						target.attack_.multiplication_value *= multiplication_value;
					}
					break;

				case Definitions.SkillEffectParameterType.kArmor:
					{
						target.max_armor_.additional_value += additional_value;
						target.max_armor_.multiplication_value *= multiplication_value;
					}
					break;

				case Definitions.SkillEffectParameterType.kAgility:
					{
						target.agility_.additional_value += additional_value;
						target.agility_.multiplication_value *= multiplication_value;
					}
					break;

				case Definitions.SkillEffectParameterType.kPrana:
					{
						// Prana takes only the additive value, with no cap at this point, and the
						// multiplier is ignored.
						target.prana_ += additional_value;
					}
					break;

				case Definitions.SkillEffectParameterType.kAvoid:
					{
						target.avoid_.additional_value += additional_value;
						target.avoid_.multiplication_value *= multiplication_value;
					}
					break;

				case Definitions.SkillEffectParameterType.kGuard:
					{
						target.guard_.additional_value += additional_value;
						target.guard_.multiplication_value *= multiplication_value;
					}
					break;

				case Definitions.SkillEffectParameterType.kReceiveDamage:
					{
						target.receive_damage_.additional_value += additional_value;
						target.receive_damage_.multiplication_value *= multiplication_value;
					}
					break;
			}
		}

		/// <summary>
		/// 支援スキル発動
		/// </summary>
		private static void FriendSupportSkillEffect(CalculateCharacterData target, SkillData.EffectTiming timing, System.Random random, System.Collections.Generic.List<ServerResponse.SupportEffect> support_list)
		{
			// Each friend support skill with the requested timing is rolled independently. Its
			// effect lands on this character, while the log names the supporter's index.
			foreach (var support_skill_data in target.friend_support_skill_.Where(a => a.skill_.timing_ == timing))
			{
				if (support_skill_data.skill_.probability_ > random.Next(0, 100))
				{
					SupportSkillEffect(support_skill_data.character_, target, support_skill_data.skill_, support_list);
				}
			}
		}

		/// <summary>
		/// 支援スキル
		/// </summary>
		private static void SupportSkillEffect(CalculateSupportCharacterData user, CalculateCharacterData target, SkillData skill, System.Collections.Generic.List<ServerResponse.SupportEffect> support_list)
		{
			var skill_result = new ServerResponse.SupportEffect();
			skill_result.index = user.index_;
			skill_result.effectParameter = skill.parameter_type_;
			skill_result.target = target.index_;
			skill_result.message = skill.message_;
			support_list.Add(skill_result);

			// The support rate scales each effect's distance from neutral. For example, with rate
			// 0.5 an additive 10 becomes floor(5) = 5 and a multiplier of 1.2 becomes 1.1. These
			// effects skip CheckSkillFilter, so the target's range does not gate them.
			var support_rate = user.support_skill_rate_;

			var additional_value = skill.additional_value_;
			var multiplication_value = skill.multiplication_value_;
			if (support_rate != 1.0f)
			{
				additional_value = UnityEngine.Mathf.FloorToInt(additional_value * support_rate);
				multiplication_value = 1.0f + (multiplication_value - 1.0f) * support_rate;
			}

			SkillEffect(target, skill.parameter_type_, additional_value, multiplication_value);
		}

		/// <summary>
		/// スキルフィルター
		/// </summary>
		private static bool CheckSkillFilter(CalculateCharacterData target, SkillData skill)
		{
			// The skill's range_ is a bitmask in which bit n accepts targets of range n. For
			// example, 0b101 accepts ranges 0 and 2 but rejects range 1.
			return (((1 << (int)target.data_.range_) & (int)skill.range_) == 0) == false;
		}

		/// <summary>
		/// キャラクタ
		/// </summary>
		private class CalculateCharacterData
		{
			/// <summary>
			/// キャラクタデータ
			/// </summary>
			public CharacterData data_;

			/// <summary>
			/// インデックス
			/// </summary>
			public int index_;

			/// <summary>
			/// 装甲値
			/// </summary>
			public int armor_;

			/// <summary>
			/// プラーナ
			/// </summary>
			public int prana_;

			/// <summary>
			/// 攻撃力（効果量変化）
			/// </summary>
			public BufferTargetParameterInt attack_ = new BufferTargetParameterInt();

			/// <summary>
			/// 最大装甲値（効果量変化）
			/// </summary>
			public BufferTargetParameterInt max_armor_ = new BufferTargetParameterInt();

			/// <summary>
			/// 敏捷性（効果量変化）
			/// </summary>
			public BufferTargetParameterInt agility_ = new BufferTargetParameterInt();

			/// <summary>
			/// 回避率（効果量変化）
			/// </summary>
			public BufferTargetParameter avoid_ = new BufferTargetParameter();

			/// <summary>
			/// 守備率（効果量変化）
			/// </summary>
			public BufferTargetParameter guard_ = new BufferTargetParameter();

			/// <summary>
			/// 被ダメ倍率（効果量変化）
			/// </summary>
			public BufferTargetParameter receive_damage_ = new BufferTargetParameter();

			/// <summary>
			/// キャラスキルリスト
			/// </summary>
			public SkillData[] skill_;

			/// <summary>
			/// 装備スキルリスト
			/// </summary>
			public SkillData[] equip_skill_;

			/// <summary>
			/// バッジスキルリスト
			/// </summary>
			public SkillData[] badge_skill_;

			/// <summary>
			/// フレンドサポートスキル
			/// </summary>
			public FriendSupportSkillData[] friend_support_skill_;

			/// <summary>
			/// メテオアート使用可能判定フラグ
			/// </summary>
			public bool use_meteor_art_;

			/// <summary>
			/// 瘴気フラグ
			/// </summary>
			public bool miasma_;

			/// <summary>
			/// パーティ参照
			/// </summary>
			public CalculatePartyData party_;

			/// <summary>
			/// 効果量を上限→下限へ変化
			/// </summary>
			public void SetParameterLastingValue()
			{
				// All six buffered parameters get the same call. Any new buffered field must be
				// added both here and in LoadParameterLastingValue, or it will drift out of step.
				attack_.SetLastingValue();
				max_armor_.SetLastingValue();
				agility_.SetLastingValue();
				avoid_.SetLastingValue();
				guard_.SetLastingValue();
				receive_damage_.SetLastingValue();
			}

			/// <summary>
			/// 効果量を下限→上限へ変化
			/// </summary>
			public void LoadParameterLastingValue()
			{
				// This mirrors SetParameterLastingValue field for field, and the two lists must
				// stay in step.
				attack_.LoadLastingValue();
				max_armor_.LoadLastingValue();
				agility_.LoadLastingValue();
				avoid_.LoadLastingValue();
				guard_.LoadLastingValue();
				receive_damage_.LoadLastingValue();
			}

			/// <summary>
			/// 支援スキルデータ
			/// </summary>
			public class FriendSupportSkillData
			{
				/// <summary>
				/// キャラクタ
				/// </summary>
				public CalculateSupportCharacterData character_;

				/// <summary>
				/// スキル
				/// </summary>
				public SkillData skill_;
			}
		}

		/// <summary>
		/// サポートキャラクタ
		/// </summary>
		private class CalculateSupportCharacterData
		{
			/// <summary>
			/// キャラクタデータ
			/// </summary>
			public CharacterData data_;

			/// <summary>
			/// インデックス
			/// </summary>
			public int index_;

			/// <summary>
			/// 支援スキルリスト
			/// </summary>
			public SkillData[] support_skill_;

			/// <summary>
			/// バッジスキルリスト
			/// </summary>
			public SkillData[] badge_skill_;

			/// <summary>
			/// 支援スキルゲージ倍率
			/// </summary>
			public float support_skill_rate_;
		}

		/// <summary>
		/// パーティ
		/// </summary>
		private class CalculatePartyData
		{
			/// <summary>
			/// キャラクター
			/// </summary>
			public CalculateCharacterData[] characters_;

			/// <summary>
			/// 現装甲値
			/// </summary>
			public int armor_;

			/// <summary>
			/// 最大装甲値
			/// </summary>
			public int max_armor_;

			/// <summary>
			/// サポートキャラクター
			/// </summary>
			public CalculateSupportCharacterData[] support_characters_;

			/// <summary>
			/// 対戦相手のパーティ参照
			/// </summary>
			public CalculatePartyData opponent_;
		}
	}
}
