/*
 * Parsed mission list reply: response wraps a list of missionData.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class missionListRespons : ApiStructBase
    {
        public missionDataList response;

        public class missionDataList
        {
            public List<missionData> missions;
        }

		/// <summary>
		/// missionData is also the element type of the missionAcquisitionRespons list, so a field
		/// change here alters both replies.
		/// </summary>
		[System.Serializable]
        public class missionData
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
