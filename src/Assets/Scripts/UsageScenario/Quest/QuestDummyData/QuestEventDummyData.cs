/*
 * Holds quest test data authored in the editor as an asset created from the asset menu. It keeps
 * lists of quest, boss, party and API-cursor entries plus one user record, each exposed through a
 * getter property that returns the live list or object. QuestAPIData works as a cursor over its
 * own list of QuestDummyData: GetData hands out entries in order, and SaveData or ResetData
 * reposition the cursor.
 */
using System.Collections.Generic;
using UnityEngine;
using Quest;

[CreateAssetMenu(menuName = "ScriptableObject/Quest/QuestEventDummyData")]
public class QuestEventDummyData : ScriptableObject
{
    public int SelecStageID = 0;
    [System.Serializable]
    public class QuestAPIData
    {
        public bool is_initialize_ = false;
        public int current_count_ = 0;
        public int current_step_count_ = 0;
        public List<QuestDummyData> _QuestDummyData = new List<QuestDummyData>();
        /// <summary>
        /// -1 means no stage is recorded; ResetData puts it back to this value.
        /// </summary>
        public int current_stage_id_ = -1;

        public int CurrentStepCount
        {
            get { return current_step_count_; }
            set { current_step_count_ = value; }
        }

        public int CurrentCount
        {
            get { return current_count_; }
        }


        /// <summary>
        /// Rewinds the cursor and clears the stage and init flag, but keeps every _QuestDummyData
        /// entry.
        /// </summary>
        public void ResetData()
        {
            current_count_ = 0;
            current_step_count_ = 0;
            current_stage_id_ = -1;
            is_initialize_ = false;
        }

        /// <summary>
        /// Reads the entry at the cursor without advancing it. After a GetData call the cursor
        /// already points one past the returned entry, and a cursor equal to the list count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public QuestDummyData GetCurrentData()
        {
            return _QuestDummyData[current_count_];
        }

        /// <summary>
        /// Returns the entry at the cursor and advances it, or null once the cursor reaches the
        /// end. With three entries, calls return entries 0, 1 and 2 and then null, leaving
        /// current_count_ at 3.
        /// </summary>
        public QuestDummyData GetData()
        {
            QuestDummyData data = null;
            if (current_count_ < _QuestDummyData.Count)
            {
                CurrentStepCount = current_step_count_;
                data = _QuestDummyData[current_count_];
                current_count_++;
            }
            return data;
        }

        /// <summary>
        /// Overwrites all three cursor values together so a stored position can be restored in one
        /// call; is_initialize_ is left unchanged.
        /// </summary>
        public void SaveData(int step_count, int current,int s_id)
        {
            current_step_count_ = step_count;
            current_count_ = current;
            current_stage_id_ = s_id;
        }
    }

    [System.Serializable]
    public class QuestData
    {
        public string _QuestName = string.Empty;
        public int _StageID;
        public bool _IsOnceADV;
        public float _Progress = 0.0f;
        public int _ProgressCounter_;          //!< スポット用経過カウンター
        public Vector3 _ProgressPos = Vector3.zero;
        public int _UseAP;
        public int _GetExp;
        public int _CurrentQuestCount;         //!< 1から始まるクエストの進行度
        public int _QuestClearFlag;            //!< クエストクリアのフラグ(0:かクリア 1;ノーマルクリア 2:ハードクリア)
    }

    [SerializeField]
    private List <QuestAPIData> _QuestAPIDataList = new List<QuestAPIData>();

    [SerializeField]
    private List<QuestData> _QuestDataList = new List<QuestData>();

    [System.Serializable]
    public class QuestBossData
    {
        public int _BossID;
        public string _BossName = string.Empty;
        public int _BossHp;
        public int _BossAttack;
    }

    [SerializeField]
    private List<QuestBossData> _QuestBossDataList = new List<QuestBossData>();

    [System.Serializable]
    public class QuestPartyData
    {
        public int _PartyID;
        public int _TotalAttack;
        public int _TotalDefence;
        public string _LeaderIconName = "quest_icon_chr_03";
    }

    [SerializeField]
    private List<QuestPartyData> _QuestPartyData = new List<QuestPartyData>();

    [System.Serializable]
    public class QuestUserData
    {
        public int _UserID;
        public int _UserLevel;
        public int _UserAP;
        public int _UserMaxAP;
        public int _UserExp;
        public int _UserMaxExp;
        public int _APRecoItem;
    }

    [SerializeField]
    private QuestUserData _QuestUserData = new QuestUserData();

    /// <summary>
    /// These getters return the serialized objects themselves, so edits made through them change
    /// the asset's data in memory.
    /// </summary>
    public QuestUserData GetQuestUserData
    {
        get { return _QuestUserData; }
    }

    public List<QuestPartyData> GetQuestPartyData
    {
        get { return _QuestPartyData; }
    }

    public List<QuestData> GetQuestData
    {
        get { return _QuestDataList; }
    }
    public List<QuestBossData> GetQuestBossData
    {
        get { return _QuestBossDataList; }
    }
    public List<QuestAPIData> GetQuestAPIData
    {
        get { return _QuestAPIDataList; }
    }
}
