/*
 * Wraps a title id in a request object and starts the title update with the inherited handlers.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class usersUpdateUserTitleAPI : AppAPIRequest<usersUpdateUserTitleRespons>
    {
        public void Request(int in_userTitleId)
        {
            Request(new usersUpdateUserTitle(new usersUpdateUserTitleRequest(in_userTitleId), Success, Failure, TimeOut));
        }
    }
}
