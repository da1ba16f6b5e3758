/*
 * Wraps a user name in a request object and starts the rename call.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class usersUpdateUserNameAPI : AppAPIRequest<usersUpdateUserNameRespons>
	{
		public void Request(string in_userName)
		{
			Request (new usersUpdateUserName (new usersUpdateUserNameRequest (in_userName), Success, Failure, TimeOut));
		}
	}
}
