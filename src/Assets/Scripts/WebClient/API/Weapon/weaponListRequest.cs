/*
 * Holds the character id that fills the weapon list URL.
 */
namespace WebClient.API
{
    public class weaponListRequest
    {
		public int characterId;

		public weaponListRequest(int in_characterId)
		{
			characterId = in_characterId;
		}
    }
}
