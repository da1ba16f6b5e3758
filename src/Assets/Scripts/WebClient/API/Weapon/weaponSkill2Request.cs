/*
 * Holds the equipment serialized as the skill2 request body.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class weaponSkill2Request
    {
        public PresentEquip equip;

		public weaponSkill2Request(PresentEquip in_equip)
		{
            equip = in_equip;
		}
    }
}
