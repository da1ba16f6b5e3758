/*
 * Starts the full weapon list request with the inherited result handlers.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponAllListAPI : AppAPIRequest<weaponAllListRespons>
	{
		public void Request()
		{
			Request (new weaponAllList (new weaponAllListRequest (), Success, Failure, TimeOut));
		}
	}
}
