/*
 * Holds the parsed treasure reply: an array of MapData. Each entry has user stats, lists of area
 * and break quest data, a treasure box and the item counts in MarketList.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class mapTreasureRespons : ApiStructBase
    {

        public MapData[] mapData;

        /// <summary>
        /// Serializable marks these nested classes for Unity's serializer.
        /// </summary>
        [System.Serializable]
        public class MapData
        {
            public int id;
            public int eventId;
            public string name;
            public string keyDropupMsg;
            /// <summary>
            /// The drop-up start and end times are kept as strings, not parsed dates.
            /// </summary>
            public string keyDropupStartTime;
            public string keyDropupEndTime;
            public string bg;
            public string atlas;
            public string atlasIcon;
            public int rewardId;
            public UserData userData;

            /// <summary>
            /// Both lists reuse element types nested in questListRespons, so changes there change
            /// this layout too.
            /// </summary>
            public List<questListRespons.breakQuestData> breakQuest;
            public List<AreaData> areaDatas;
            public TreasureBox treasureBox;
            public MarketList marketList;
            public int partyType;
        }

        [System.Serializable]
        public class UserData
        {
            public int ap;
            public int ap_max;
            public int exp;
            public int lv;
            public int needExp;
            public int repairTime;
        }

        [System.Serializable]
        public class AreaData
        {
            public int areaId;
            public int eventId;
            public int mapId;
            public string icon;
            public string name;
            public int areaType;
            public int positionX;
            public int positionY;
            public int startAdvId;
            public int endAdvId;
			public int collectionItemCount;
            public int collectionItemCountTarget;
            /// <summary>
            /// TextArea makes Unity show openMsg as a multi-line text box in the inspector.
            /// </summary>
            [TextArea]
            public string openMsg;
            public string openStartTime;
            public string openEndTime;

            public List<questListRespons.CurrentTypeData> questList;
        }

        [System.Serializable]
        public class MarketList
        {
            public BaseItemCnt normalBaseItemCnt;
            public BaseItemCnt rareBaseItemCnt;
        }

        /// <summary>
        /// Has the same three fields as marketListRespons.BaseItemCnt but is a separate type, so
        /// the two do not convert into each other.
        /// </summary>
        [System.Serializable]
        public class BaseItemCnt
        {
            public int itemId;
            public int itemType;
            public int cnt;
        }

    }
}
