/*
 * Asset holding the thresholds and points that Evaluator uses to turn a battle's armor results and
 * hit counts into ranks.
 */
using UnityEngine;

namespace Battle
{
    [CreateAssetMenu(menuName = "ScriptableObject/Battle/EvaluationParameter", fileName = "EvaluationParameter")]
    public class EvaluationParameter : ScriptableObject
    {
        /// <summary>
        /// Each border array has one entry per rank except kD, so a rate that meets no border falls
        /// through to kD.
        /// </summary>
        public float[] offence_rank_borders_ = new float[(int)Evaluator.EvaluationResult.Rank.kMax - 1];
        public float[] defence_rank_borders_ = new float[(int)Evaluator.EvaluationResult.Rank.kMax - 1];
        public float[] technique_rank_borders_ = new float[(int)Evaluator.EvaluationResult.Rank.kMax - 1];
        /// <summary>
        /// Points indexed by Rank, one entry per rank, summed over offence, defence and technique
        /// to give the score that total_rank_borders_ grades.
        /// </summary>
        public int[] rank_point_ = new int[(int)Evaluator.EvaluationResult.Rank.kMax];
        public int[] total_rank_borders_ = new int[(int)Evaluator.EvaluationResult.TotalRank.kMax - 1];
    }
}
