/*
 * Wraps a PresentEquip in a request object and starts the strength2 POST.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponStrength2API : AppAPIRequest<weaponStrength2Respons>
	{
		public void Request(PresentEquip in_equip)
		{
			Request (new weaponStrength2 (new weaponStrength2Request (in_equip), Success, Failure, TimeOut));
		}
	}
}
