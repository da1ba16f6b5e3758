/*
 * Holds the pending login event list and an information id in static fields, so they stay set
 * across scene loads; LoginBonusState takes events from the list and stores the id here.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.API;

namespace LoginADV
{
    public class LoginADVParam
    {
        private static List<titleHomeRespons.EventData> _LoginEventData;
        private static int _infomationID;

        public static List<titleHomeRespons.EventData> eventData
        {
            get { return _LoginEventData; }
            set { _LoginEventData = value; }
        }

        public static int EventInfomation
        {
            get { return _infomationID; }
            set { _infomationID = value; }
        }
    }
}
