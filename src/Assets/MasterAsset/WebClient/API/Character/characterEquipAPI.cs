/*
 * Wraps characterEquip so callers pass three int ids and receive the result through the inherited
 * handlers.
 */
namespace WebClient.API
{
    public class characterEquipAPI : AppAPIRequest<characterEquipRespons>
    {
        public void Request(int in_character_id, int in_weapon_id, int in_costume_id)
        {
            // The arguments pass through characterEquipRequest unchanged and in the same order.
            this.Request<characterEquip>(new characterEquip(new characterEquipRequest(in_character_id, in_weapon_id, in_costume_id), new characterEquip.DelegateCharacterList(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
