/*
 * Holds a character id and a present type, both set in the constructor from its two parameters in
 * order.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentListRequest : object
    {
        public int characterId;
        public int presentType;
        public presentListRequest(
            int in_characterId, 

            int in_presentType
        )
        {
            characterId = in_characterId;
            presentType = in_presentType;
        }
    }
}
