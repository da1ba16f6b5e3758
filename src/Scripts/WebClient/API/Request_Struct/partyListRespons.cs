/*
 * Parsed party reply: responce holds lists of Party and SpecialEffect plus an integer tutorialFlg.
 */
using UnityEngine;
using System.Collections.Generic;
using WebClient.Struct;

namespace WebClient.API
{
    public class partyListRespons : ApiStructBase
    {
        public PartyList responce;

        public class PartyList
        {
            public List<WebClient.Struct.Party> parties;
            public List<WebClient.Struct.SpecialEffect> specialEffects;
			public int tutorialFlg;
        }
    }
}
