/*
 * Empty request type for missionList, whose path has no placeholders to fill.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class missionListRequest : object
    {
        public missionListRequest()
        {
        }
    }
}
