/*
 * Holds, as an asset created from the ScriptableObject/Quest/QuestModelData menu, one ModelData
 * per character. Each entry has a name, animator controllers for the body and the face, a spawn
 * position, and a Center or Special placement type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quest
{
    [CreateAssetMenu(menuName = "ScriptableObject/Quest/QuestModelData")]
    public class QuestCharaModelData : ScriptableObject
    {
        [System.Serializable]
        public enum CreateTransType
        {
            Center, //中心
            Special //確変用
        }
        
        /// <summary>
        /// Every field has a default, so a new entry has an empty name, no controllers, position
        /// zero and Center placement.
        /// </summary>
        [System.Serializable]
        public class ModelData
        {
            //キャラモデル
            public string chara_name = string.Empty;
            //共通アニメーション
            public RuntimeAnimatorController common_anim_data = null;
            //顔用のアニメーション
            public RuntimeAnimatorController face_anim_data = null;
            //生成場所
            public Vector3 create_pos_ = Vector3.zero;
            // 生成タイプ
            public CreateTransType trans_type = CreateTransType.Center;
        }

        //モデルのデータリストを、
        //使い勝手の良いように、キャラクター別に分けた
        public List<ModelData> model_deta_list_ = new List<ModelData>();
    }
}
