/*
 * Holds the equipment serialized as the strength2 request body.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class weaponStrength2Request
    {
        public PresentEquip equip;

		public weaponStrength2Request(PresentEquip in_equip)
		{
			equip = in_equip;
		}
    }
}
