/*
 * Holds the three values weaponSkill formats into its URL, in the order skill type, weapon id,
 * level.
 */
namespace WebClient.API
{
    public class weaponSkillRequest
    {
        public int skillType = 0;
		public int weaponeId = 0;
		public int upLv = 0;

		public weaponSkillRequest(int in_skillType, int in_weaponeId, int in_upLv)
		{
			skillType = in_skillType;
			weaponeId = in_weaponeId;
			upLv      = in_upLv;
		}


    }
}
