/*
 * Holds the Party that partyCreate serializes with LitJson as the post body.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class partyCreateRequest : object
    {
        public WebClient.Struct.Party party;

        public partyCreateRequest(WebClient.Struct.Party in_party)
        {
            party = in_party;
        }
    }
}
