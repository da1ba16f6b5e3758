/*
 * Carries receiptType and groupId for missionAcquisition, which puts them into the url in that
 * order. Both are set only in the constructor.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class missionAcquisitionRequest : object
    {
        public missionAcquisitionRequest(int in_receiptType, int in_groupId)
        {
            receiptType = in_receiptType;
            groupId = in_groupId;
        }
        public int receiptType { get; private set; }
        public int groupId { get; private set; }

    }
}
