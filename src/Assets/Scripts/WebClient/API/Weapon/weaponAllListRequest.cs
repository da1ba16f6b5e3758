/*
 * Empty argument type; weaponAllList reads nothing from it.
 */
namespace WebClient.API
{
    public class weaponAllListRequest
    {
    }
}
