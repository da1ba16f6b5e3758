/*
 * Empty argument type; usersDetail accepts it but reads nothing from it.
 */
namespace WebClient.API
{
    public class usersDetailRequest
    {
    }
}
