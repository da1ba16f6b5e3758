/*
 * Holds the PresentEquip that presentEquip serializes with LitJson as the post body.
 */
using UnityEngine;
using WebClient;
using WebClient.Struct;

namespace WebClient.API
{
    public class presentEquipRequest : object
    {
        public WebClient.Struct.PresentEquip presentEquip;

        public presentEquipRequest(WebClient.Struct.PresentEquip in_presentEquip)
        {
            presentEquip = in_presentEquip;
        }
    }
}
