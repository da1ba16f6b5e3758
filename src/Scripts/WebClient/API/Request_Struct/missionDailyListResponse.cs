/*
 * Parsed daily mission reply: response holds a list of missionDailyData and a missionClear count.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class missionDailyListResponse : ApiStructBase
    {
        public missionDailyDataList response;

        public class missionDailyDataList
        {
            public List<missionDailyData> missions;
            public int missionClear;
        }

		/// <summary>
		/// Has the same nine fields as missionListRespons.missionData but is its own type, so
		/// values do not pass between the two without copying.
		/// </summary>
		[System.Serializable]
        public class missionDailyData
        {
            public int groupId;
            public int level;
            public int category;
            public string name;
            public int target;
            public int progress;
            public int endTime;
            public int status;
            public int rewardId;
        }
    }
}
