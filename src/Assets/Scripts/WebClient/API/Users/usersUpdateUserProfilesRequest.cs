/*
 * Carries the profile text that usersUpdateUserProfiles escapes into its URL.
 */
namespace WebClient.API
{
    public class usersUpdateUserProfilesRequest
    {
        public string userProfile = string.Empty;

        public usersUpdateUserProfilesRequest(string in_userProfile)
        {
            userProfile = in_userProfile;
        }
    }
}
