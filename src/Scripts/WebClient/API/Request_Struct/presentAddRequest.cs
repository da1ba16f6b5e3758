/*
 * Holds characterId, presentType and param, which presentAdd writes into its path in that order.
 * param defaults to 0, but the constructor always overwrites it.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentAddRequest : object
    {
        public int characterId;
        public int presentType;
        public int param = 0;

        public presentAddRequest(
            int in_characterId,
            int in_presentType,
            int in_param
        )
        {
            characterId = in_characterId;
            presentType = in_presentType;
            param       = in_param;
        }
    }
}
