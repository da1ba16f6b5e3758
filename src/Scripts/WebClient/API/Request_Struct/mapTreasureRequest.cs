/*
 * Holds the event and map ids; both are set only in the constructor, since their setters are
 * private.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class mapTreasureRequest : object
    {
        public mapTreasureRequest(int event_id, int map_id)
        {
            this.event_id = event_id;
            this.map_id = map_id;
        }
        public int event_id { get; private set; }
        public int map_id { get; private set; }

    }
}
