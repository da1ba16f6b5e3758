/*
 * Wraps a character id in a request object and starts the weapon list call.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponListAPI : AppAPIRequest<weaponListRespons>
	{
		public void Request(int in_characterId)
		{
			Request (new weaponList (new weaponListRequest (in_characterId), Success, Failure, TimeOut));
		}
	}
}
