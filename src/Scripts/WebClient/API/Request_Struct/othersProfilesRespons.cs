/*
 * Parsed profile reply: response carries the user, a partner that stays null unless the parser
 * fills it, a friend int, attack and armor totals starting at 0, and duel data.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
    public class othersProfilesRespons : ApiStructBase
    {
        public Respons response;

        public class Respons
        {
            public UserData user;
            public PartnerProfile partner = null;
            public int friend;
            public int totalAttack = 0;
            public int totalArmor  = 0;
            public DuelData duelData;
        }
    }
}
