/*
 * Empty argument type; usersProfiles reads nothing from it.
 */
namespace WebClient.API
{
    public class usersProfilesRequest
    {
    }
}
