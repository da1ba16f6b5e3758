/*
 * Parsed reply under response: mission entries that reuse missionListRespons.missionData, an
 * itemList of strings and a clearCount.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class missionAcquisitionRespons : ApiStructBase
    {
        public missionDataList response;

        public class missionDataList
        {
            public List<missionListRespons.missionData> missions;
            public List<string> itemList;
            public int clearCount;
        }
    }
}
