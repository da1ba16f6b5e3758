/*
 * Serializable chapter and stage records, and a ScriptableObject holding them for one quest type.
 * The tab controller builds one tab per such asset and stores the asset on that tab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuestSelect
{
    [System.Serializable]
    public class ChapterData
    {
        public int chapter_id_ = 0;
        public string burner_name_;
        public long end_time_ = 0;
        public int shop_id_ = 0;

        public List<StageData> stage_data_ = new List<StageData>();
    }

    [System.Serializable]
    public class StageData
    {
        public int stage_id_ = 0;
        public string stage_name_;
        public string burner_name_;
        public int consumption_ap_ = 0;
        public int boss_max_count_ = 0;
        public int boss_kill_count_ = 0;
        public int stap_count_ = 0;
        public string quest_bg_;
        public int quest_bgm_ = 0;
    }

    /// <summary>
    /// CreateAssetMenu lets these assets be created from the editor's Create menu under the given
    /// path.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/QuestSelect/QuestSelectDummyData")]
    public class QuestSelectDummyData : ScriptableObject
    {
        public QuestType quest_type_ = QuestType.Main;
        public int chapter_id_ = 0;
        public List<ChapterData> chapter_data_list_ = new List<ChapterData>();
        public StageData current_stage_data_ = new StageData();
    }
}
