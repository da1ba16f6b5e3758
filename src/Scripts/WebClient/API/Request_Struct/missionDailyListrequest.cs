/*
 * Empty request type; missionDailyList uses a fixed path, so nothing from it is sent.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class missionDailyListRequest : object
    {
        public missionDailyListRequest()
        {
        }
    }
}
