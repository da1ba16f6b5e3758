/*
 * Takes profile text, wraps it in a request object and starts the update call with the inherited
 * result handlers.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class usersUpdateUserProfilesAPI : AppAPIRequest<usersUpdateUserProfilesRespons>
    {
        public void Request(string in_userProfile)
        {
            Request(new usersUpdateUserProfiles(new usersUpdateUserProfilesRequest(in_userProfile), Success, Failure, TimeOut));
        }
    }
}
