/*
 * Starts a user detail request, wiring in the inherited success, failure and timeout handlers.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class usersDetailAPI : AppAPIRequest<usersDetailRespons>
	{
		public void Request()
		{
			Request (new usersDetail (new usersDetailRequest (), Success, Failure, TimeOut));
		}
	}
}
