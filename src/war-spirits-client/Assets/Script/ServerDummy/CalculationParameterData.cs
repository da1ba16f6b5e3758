/*
 * Asset of tunable battle constants: turn count, damage rates, amounts gained when attacking and
 * when attacked, and probabilities for follow-up attacks, evasion and guarding. Each is shown in
 * the Inspector under its header label.
 */
using UnityEngine;

namespace Battle.ServerDummy
{
    /// <summary>
    /// 計算用パラメータ
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Battle/ServerDummy/CalculationParameterData", fileName = "CalculationParameterData")]
    public class CalculationParameterData : ScriptableObject
    {
        /// <summary>ターン数</summary>
        [Header("ターン数")]
        public int turn_ = 3;

        [Header("有利距離ダメージレート")]
        public float weak_damage_rate_ = 1.2f;

        [Header("不利距離ダメージレート")]
        public float resist_damage_rate_ = 0.8f;

        [Header("攻撃時獲得星辰力")]
        public int on_attack_get_prana_ = 100;

        [Header("被攻撃時獲得星辰力")]
        public int on_damage_get_prana_ = 200;

        /// <summary>
        /// Range only limits Inspector editing to 0–1; values assigned from code or already stored
        /// in an asset are not clamped.
        /// </summary>
        [Header("連続攻撃発生確率")]
        [Range(0.0f, 1.0f)]
        public float continuous_attack_probability_ = 0.2f;

        [Header("回避発生確率")]
        [Range(0.0f, 1.0f)]
        public float avoid_probability_ = 0.25f;

        [Header("防御発生確率")]
        [Range(0.0f, 1.0f)]
        public float guard_probability_ = 0.50f;

        [Header("防御時ダメージレート")]
        public float guard_damage_rate_ = 0.5f;

        [Header("瘴気ダメージレート(対象最大HP比)")]
        public float miasma_damage_rate_ = 0.05f;
    }
}
