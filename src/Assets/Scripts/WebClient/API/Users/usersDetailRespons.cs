/*
 * Holds the user detail reply; JsonMapper fills userData from the matching key.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
	public class usersDetailRespons : ApiStructBase
	{
		public UserData userData;
	}
}
