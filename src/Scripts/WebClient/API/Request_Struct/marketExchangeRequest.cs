/*
 * Carries the event and market ids for marketExchange; both are set only in the constructor, since
 * their setters are private.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class marketExchangeRequest : object
    {
        public marketExchangeRequest(int event_id, int market_id)
        {
            this.event_id = event_id;
            this.market_id = market_id;
        }
        public int event_id { get; private set; }
        public int market_id { get; private set; }

    }
}
