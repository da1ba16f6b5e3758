/*
 * Holds the four integers that presentAddAll writes into its path: characterId, presentType, rare
 * and filterType. The constructor copies them from its parameters in that order.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentAddAllRequest : object
    {
        public int characterId;
        public int presentType;
        public int rare;
        public int filterType;
        public presentAddAllRequest(
            int in_characterId, 
            int in_presentType, 
            int in_rare,
            int in_filterType
        )
        {
            characterId = in_characterId;
            presentType = in_presentType;
            rare        = in_rare;
            filterType  = in_filterType;
        }
    }
}
