/*
 * Login response fields, all strings, including userId and userLevel.
 */
namespace WebClient.Struct
{
	public class LoginUserData
	{
		public string uuid;
		public string publicId;
		public string userId;
		public string name;
		public string userLevel;
		public string loginTime;
	}
}
