/*
 * Starts the prisonBreak request with no arguments, routing results to the inherited handlers.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class usersPrisonBreakAPI : AppAPIRequest<usersPrisonBreakRespons>
	{
		public void Request()
		{
			Request (new usersPrisonBreak (new usersPrisonBreakRequest (), Success, Failure, TimeOut));
		}
	}
}
