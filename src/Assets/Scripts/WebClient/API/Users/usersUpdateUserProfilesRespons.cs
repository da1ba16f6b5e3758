/*
 * Profile update reply type with no fields beyond ApiStructBase.
 */
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class usersUpdateUserProfilesRespons : ApiStructBase
    {
    }
}
