/*
 * Carries the single event id that marketList puts into its url; it is set only in the
 * constructor.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class marketListRequest : object
    {
        public marketListRequest(int event_id)
        {
            this.event_id = event_id;
        }
        public int event_id { get; private set; }

    }
}
