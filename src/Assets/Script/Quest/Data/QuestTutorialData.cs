/*
 * ScriptableObject asset for one tutorial segment: its TutorialType picks the route in
 * QuestTutorialStateEvent, and its start, step and end counts drive the progress display and the
 * next-scene check.
 */
using UnityEngine;

namespace Quest
{
    /*
     * チュートリアル用の情報格納クラス
     */
    [CreateAssetMenu(menuName = "ScriptableObject/Quest/QuestTutorialData")]
    public class QuestTutorialData : ScriptableObject 
    {
        //
        // データクラステーブル
        //
        [System.Serializable]
        public enum TutorialType
        {
            Tutorial_1,
            Tutorial_2,
            Tutorial_3,
            none
        }
        //
        // 現在のステートの中身
        //
        public TutorialType type;
        // 全部の進捗の数値
        public int step_count = 0;
        // 開始地
        public int start_count = 0;
        // 終了地
        public int end_count = 0;
    }
}
