/*
 * Holds the title id formatted into the update URL.
 */
namespace WebClient.API
{
    public class usersUpdateUserTitleRequest
    {
        public int userTitleId = 0;

        public usersUpdateUserTitleRequest(int in_userTitleId)
        {
            userTitleId = in_userTitleId;
        }
    }
}
