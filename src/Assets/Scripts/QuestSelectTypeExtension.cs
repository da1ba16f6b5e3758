/*
 * Maps a QuestType to its tab label by casting it to an index into a five-entry array, so any
 * value outside 0 to 4 throws.
 */
using QuestSelect;
using UnityEngine;

namespace QuestSelect
{
    static class QuestTypeExtension
    {
        public static string GetTypeName(QuestType type)
        {
            string[] list = new string[] 
            { "メイン", "デイリー", "ゲリラ", "イベント", "レイド" };

            return list[(int)type];
        }
    }
}
