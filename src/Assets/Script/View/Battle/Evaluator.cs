/*
 * Grades a finished battle from the server response. It copies each character's armor and weapon
 * range into working objects and adds armor skills and supports to them. It then replays the
 * attack and miasma logs to find the armor left, counting party 0's hits by range matchup. The
 * offence, defence and technique ranks come from party armor ratios and the share of critical
 * hits, and their points give the total rank.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    public static class Evaluator
    {
        public class EvaluationResult
        {
            public enum Rank : int
            {
                kS,
                kA,
                kB,
                kC,
                kD,
                kMax,
            }

            public enum TotalRank : int
            {
                kSSS,
                kSS,
                kS,
                kA,
                kB,
                kC,
                kD,
                kMax,
            }

            public Rank offence_;
            public Rank defence_;
            public Rank technique_;

            /// <summary>
            /// Count only hits made by party 0 attackers, classified by range compatibility with
            /// the target.
            /// </summary>
            public int critical_attack_;
            public int even_attack_;
            public int bad_attack_;

            public TotalRank total_;
        }

        /// <summary>
        /// Requires at least two parties: party 0 is graded for defence and its attacks, and party
        /// 1 for the damage it took. Characters are found by index across all parties, and the
        /// first match wins.
        /// </summary>
        public static EvaluationResult Evaluate(ServerResponse server_response, MasterData master_data, EvaluationParameter parameter)
        {
            var result = new EvaluationResult();

            var parties = new EvaluationParty[server_response.parties.Length];
            for(int i = 0; i < parties.Length; ++i)
            {
                var party = new EvaluationParty();
                var client_party = server_response.parties[i];

                var characters = new EvaluationCharacter[client_party.characters.Length];
                for(int j = 0; j < characters.Length; ++j)
                {
                    var character = new EvaluationCharacter();
                    var client_character = client_party.characters[j];

                    character.index_ = client_character.index;
                    character.max_armor_ = client_character.maxArmor;
                    character.armor_ = client_character.armor;
                    var weapon = master_data.weapons_[client_character.weaponId];
                    // With no weapon, range_ keeps the enum's default value.
                    if (weapon != null)
                    {
                        character.range_ = (Definitions.CharacterRange)weapon.weaponType;
                    }
                    character.party_ = party;

                    characters[j] = character;
                }

                party.characters_ = characters;
                party.index_ = i;
                parties[i] = party;
            }

            // スキル適用
            CalculateSkillEffect(parties, server_response.skills);
            // Skills are applied before supports, and both before any log, so damage is taken
            // against the boosted armor.
            CalculateSkillEffect(parties, server_response.supports);

            // ログを見ながらHP算出
            foreach(var log in server_response.logs)
            {
                var attack_log = log as ServerResponse.AttackLog;
                if (attack_log != null)
                {
                    // ダメージ
                    var character = System.Linq.Enumerable.FirstOrDefault(
                        System.Linq.Enumerable.SelectMany(parties, a => a.characters_)
                            , a => a.index_ == attack_log.index);

                    if (character != null)
                    {
                        foreach(var attacker in attack_log.attackers)
                        {
                            var log_attacker = attacker;
                            // Armor is clamped after each attacker, so overkill is lost. For
                            // example, armor 10 hit for 8 and then 5 gives 2 and then 0, not -3.
                            character.armor_ = Mathf.Clamp(character.armor_ - log_attacker.damage, 0, character.max_armor_);

                            var attacker_character = System.Linq.Enumerable.FirstOrDefault(
                                System.Linq.Enumerable.SelectMany(parties, a => a.characters_)
                                , a => a.index_ == log_attacker.index);

                            // Only attackers in the first party of the response are counted.
                            if(attacker_character != null && attacker_character.party_.index_ == 0)
                            {
                                var range = BattleUtility.GetRangeCompatibility(attacker_character.range_, character.range_);

                                switch(range)
                                {
                                    case BattleDefinitions.RangeCompatibility.kNormal: ++result.even_attack_; break;
                                    case BattleDefinitions.RangeCompatibility.kWeak: ++result.critical_attack_; break; 
                                    case BattleDefinitions.RangeCompatibility.kResist: ++result.bad_attack_; break;
                                }
                            }
                        }

                        // Regeneration is added once, after every attacker in the log entry. In
                        // the example above, a regenerate of 4 leaves 4.
                        character.armor_ = Mathf.Clamp(character.armor_ + attack_log.regenerate, 0, character.max_armor_);
                    }
                }

                var miasma_log = log as ServerResponse.MiasmaDamageLog;
                if (miasma_log != null)
                {
                    // 瘴気
                    foreach(var log_charactor in miasma_log.characters)
                    {
                        var character = System.Linq.Enumerable.FirstOrDefault(
                            System.Linq.Enumerable.SelectMany(parties, a => a.characters_)
                            , a => a.index_ == log_charactor.index);

                        if(character != null)
                        {
                            character.armor_ = Mathf.Clamp(character.armor_ - log_charactor.damage, 0, character.max_armor_);
                        }
                    }
                }
            }

            // パーティ単位に計算
            foreach(var party in parties)
            {
                party.max_armor_ = System.Linq.Enumerable.Sum(party.characters_, a => a.max_armor_);
                party.armor_ = System.Linq.Enumerable.Sum(party.characters_, a => a.armor_);
            }

            // 評価
            {
                // Lower enemy armor left is better. Borders are checked from kS downward, so they
                // are expected in ascending order. For example, with borders 0, 0.25, 0.5 and
                // 0.75, a rate of 0.3 first passes at 0.5, which gives kB. A party with zero max
                // armor rates 0, which meets any non-negative border at kS.
                var rate = (parties[1].max_armor_ <= 0) ? 0.0f : (float)parties[1].armor_ / (float)parties[1].max_armor_;

                // 攻撃力ランク
                result.offence_ = EvaluationResult.Rank.kD;
                for(int i = 0; i < parameter.offence_rank_borders_.Length; ++i)
                {
                    if(rate <= parameter.offence_rank_borders_[i])
                    {
                        result.offence_ = (EvaluationResult.Rank)i;
                        break;
                    }
                }
            }

            {
                // Higher own armor left is better, so these borders are expected in descending
                // order. For example, with borders 0.9, 0.7, 0.5 and 0.3, a rate of 0.6 gives kB.
                // A party with zero max armor rates 0, which usually yields kD.
                var rate = (parties[0].max_armor_ <= 0) ? 0.0f : (float)parties[0].armor_ / (float)parties[0].max_armor_;

                // 防御力ランク
                result.defence_ = EvaluationResult.Rank.kD;
                for(int i = 0; i < parameter.defence_rank_borders_.Length; ++i)
                {
                    if(rate >= parameter.defence_rank_borders_[i])
                    {
                        result.defence_ = (EvaluationResult.Rank)i;
                        break;
                    }
                }
            }

            {
                // If no counted hits were made, the division is skipped and technique stays kD.
                var count = result.even_attack_ + result.critical_attack_ + result.bad_attack_;
                float rate = 0;
                
                // 技術・駆け引きランク
                result.technique_ = EvaluationResult.Rank.kD;
                if(count > 0)
                {
                    // For example, 3 critical hits out of 4 counted gives 0.75.
                    rate = (float)result.critical_attack_ / (float)count;
                    for(int i = 0; i < parameter.technique_rank_borders_.Length; ++i)
                    {
                        if(rate >= parameter.technique_rank_borders_[i])
                        {
                            result.technique_ = (EvaluationResult.Rank)i;
                            break;
                        }
                    }
                }
            }

            {
                // For example, with points 5, 4, 3, 2 and 1 for kS to kD, ranks S, A and B score
                // 12. The total borders are then checked from kSSS downward using >=.
                int total_point = 0;

                // 加点
                total_point += parameter.rank_point_[(int)result.offence_];
                total_point += parameter.rank_point_[(int)result.defence_];
                total_point += parameter.rank_point_[(int)result.technique_];

                // 総合ランク
                result.total_ = EvaluationResult.TotalRank.kD;
                for(int i = 0; i < parameter.total_rank_borders_.Length; ++i)
                {
                    if(total_point >= parameter.total_rank_borders_[i])
                    {
                        result.total_ = (EvaluationResult.TotalRank)i;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A mutable working copy of one character; armor_ is changed in place as skills and logs
        /// are applied.
        /// </summary>
        private class EvaluationCharacter
        {
            public int index_;
            public int armor_;
            public int max_armor_;
            public Definitions.CharacterRange range_;
            /// <summary>
            /// Back reference used to tell which side an attacker belongs to.
            /// </summary>
            public EvaluationParty party_;
        }

        private class EvaluationParty
        {
            public EvaluationCharacter[] characters_;
            public int armor_;
            public int max_armor_;
            public int index_;
        }

        /// <summary>
        /// Only armor effects count. Each one raises both max and current armor by its value,
        /// without clamping, so a negative value lowers both.
        /// </summary>
        private static void CalculateSkillEffect(EvaluationParty[] parties, IEnumerable<ServerResponse.SkillEffect> skills)
        {
            foreach(var effect in skills)
            {
                var skill = effect;
                if(skill.effectParameter == Definitions.SkillEffectParameterType.kArmor)
                {
                    var character = System.Linq.Enumerable.FirstOrDefault(
                        System.Linq.Enumerable.SelectMany(parties, a => a.characters_)
                            , a => a.index_ == skill.target);

                    if(character != null)
                    {
                        character.max_armor_ += skill.value;
                        character.armor_ += skill.value;
                    }
                }
            }
        }
    }
}
