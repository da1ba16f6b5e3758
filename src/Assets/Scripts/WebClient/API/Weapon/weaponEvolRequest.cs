/*
 * Holds the weapon id formatted into the evolve URL.
 */
namespace WebClient.API
{
    public class weaponEvolRequest
    {
		public int weaponeId;

		public weaponEvolRequest(int in_weaponeId)
		{
			weaponeId = in_weaponeId;
		}
    }
}
