/*
 * Packs skill type, weapon id and level count into a request object and starts the skill call.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponSkillAPI : AppAPIRequest<weaponSkillRespons>
	{
		public void Request(int in_skillType, int in_weaponeId, int in_upLv)
		{
			Request (new weaponSkill (new weaponSkillRequest (in_skillType, in_weaponeId, in_upLv), Success, Failure, TimeOut));
		}
	}
}
