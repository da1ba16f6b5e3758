/*
 * Wraps a weapon id in a request object and starts the evolve call.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class weaponEvolAPI : AppAPIRequest<weaponEvolRespons>
	{
		public void Request(int in_weaponeId)
		{
			Request (new weaponEvol (new weaponEvolRequest (in_weaponeId), Success, Failure, TimeOut));
		}
	}
}
