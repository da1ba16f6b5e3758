/*
 * Wraps a PresentEquip in a request object and starts the skill2 POST.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponSkill2API : AppAPIRequest<weaponSkill2Respons>
	{
		public void Request(PresentEquip in_equip)
		{
			Request (new weaponSkill2 (new weaponSkill2Request (in_equip), Success, Failure, TimeOut));
		}
	}
}
