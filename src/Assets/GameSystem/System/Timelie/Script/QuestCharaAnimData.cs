/*
 * Holds, as an asset created from the ScriptableObject/Quest/AnimData menu, a list of animation
 * name strings for each character name. It has no lookup logic, so callers search chara_anim_data_
 * themselves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quest
{
    [System.Serializable] public class CharaName
    {
        public string chara_name_;
        public List<AnimName> anim_name_list_ = new List<AnimName>();
    }

    [System.Serializable] public class AnimName
    {
        public string anim_name_;
    }

    /// <summary>
    /// キャラクター別のアニメーション名を格納するクラス
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Quest/AnimData")]
    public class QuestCharaAnimData : ScriptableObject
    {
        //使い勝手の良いように、キャラクター別に分けた
        public List<CharaName> chara_anim_data_ = new List<CharaName>();
    }
}
