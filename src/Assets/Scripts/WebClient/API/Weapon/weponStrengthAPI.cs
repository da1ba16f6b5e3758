/*
 * Packs a weapon id and level count into a request object and starts the strength call.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weponStrengthAPI : AppAPIRequest<weponStrengthRespons>
	{
		public void Request(int in_weaponId, int in_upLv)
		{
			Request (new weponStrength (new weponStrengthRequest (in_weaponId, in_upLv), Success, Failure, TimeOut));
		}
	}
}
