/*
 * Holds the login bonus list in a static field, so it stays set until LoginBonusState reads it on
 * Start.
 */
using System.Collections.Generic;
using WebClient.API;

namespace LoginBonus
{
    public class LoginBonusParam
    {
        private static List<titleHomeRespons.Loginbonus.LoginBonusDatas> _LoginBonusData;

        public static List<titleHomeRespons.Loginbonus.LoginBonusDatas> LoginBonus
        {
            get { return _LoginBonusData; }
            set { _LoginBonusData = value; }
        }
    }
}
