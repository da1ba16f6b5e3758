/*
 * Wraps costumeStrength2 so callers pass a PresentEquip to be posted.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class costumeStrength2API : AppAPIRequest<costumeStrength2Respons>
    {
        public void Request(PresentEquip in_equip)
        {
            // in_equip passes unchanged into the request; serialization happens in the
            // costumeStrength2 constructor.
            this.Request<costumeStrength2>(new costumeStrength2(new costumeStrength2Request(in_equip), new costumeStrength2.DelegateCostumeStrength2(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
