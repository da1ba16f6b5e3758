/*
 * Holds weapon id and level count, formatted into the strength URL in that order.
 */
namespace WebClient.API
{
    public class weponStrengthRequest
    {
		public int weaponId = 0;
		public int upLv = 0;

		public weponStrengthRequest(int in_weaponId, int in_upLv)
		{
			weaponId = in_weaponId;
			upLv     = in_upLv;
		}
    }
}
