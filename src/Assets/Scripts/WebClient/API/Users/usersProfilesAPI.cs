/*
 * Issues the profiles request with an empty argument object and the inherited result handlers.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class usersProfilesAPI : AppAPIRequest<usersProfilesRespons>
    {
        public void Request()
        {
            Request(new usersProfiles(new usersProfilesRequest(), Success, Failure, TimeOut));
        }
    }
}
