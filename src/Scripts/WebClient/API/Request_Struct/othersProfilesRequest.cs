/*
 * Holds the user id string for othersProfiles; it starts empty and the constructor overwrites it.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class othersProfilesRequest : object
    {
        public string userId = string.Empty;
        public othersProfilesRequest( string in_userId)
        {
            userId = in_userId;
        }
    }
}
