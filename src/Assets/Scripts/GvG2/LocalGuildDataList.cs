/*
 * ScriptableObject asset holding display data for each guild, such as name, emblem icon, color,
 * map position, area icons and character messages, edited in the Unity editor rather than fetched
 * from the server.
 */
using UnityEngine;

namespace GvG2
{
    /// <summary>
    /// 静的に持つらしいギルドデータリスト
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/GvG2/LocalGuildDataList", fileName = "LocalGuildDataList")]
    public class LocalGuildDataList : ScriptableObject
    {
        public LocalGuildData[] list_;
    }


    /// <summary>
    /// ローカルギルドデータ
    /// </summary>
    [System.Serializable]
    public class LocalGuildData
    {
        public int id_;
        public string name_;
        public string emblem_icon_name_;
        public Color color_;
        public int position_x_;
        public int position_y_;
        public string area_icon_;
        public string area_character_icon_;
        public string[] character_message_;
    }
}
