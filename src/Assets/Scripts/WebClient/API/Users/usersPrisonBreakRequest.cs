/*
 * Empty argument type; usersPrisonBreak takes it but reads no fields.
 */
namespace WebClient.API
{
    public class usersPrisonBreakRequest
    {
    }
}
