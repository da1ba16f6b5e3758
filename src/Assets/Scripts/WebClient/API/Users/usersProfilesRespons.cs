/*
 * Profile reply whose payload sits under the "response" key: user, partner, attack and armor
 * totals, duel data and an array of held titles, each carrying only a titleId.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API{
    public class usersProfilesRespons : ApiStructBase
    {
        public Respons response;

        public class Respons 
        {
            public UserData user;
            public PartnerProfile partner;
            public int totalAttack;
            public int totalArmor;
            public DuelData duelData;
            public UserHaveTitle[] title;
        }

        public class UserHaveTitle
        {
            public int titleId;
        }
    }
}
