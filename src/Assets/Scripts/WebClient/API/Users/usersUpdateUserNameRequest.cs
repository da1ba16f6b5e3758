/*
 * Holds the name placed, escaped, into the rename URL.
 */
namespace WebClient.API
{
    public class usersUpdateUserNameRequest
    {
        public string userName = string.Empty;

        public usersUpdateUserNameRequest(string in_userName)
        {
            userName = in_userName;
        }
    }
}
