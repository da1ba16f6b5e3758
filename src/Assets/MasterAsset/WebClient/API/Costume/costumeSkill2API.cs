/*
 * Wraps costumeSkill2 so callers pass a PresentEquip, which is sent as the JSON body.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class costumeSkill2API : AppAPIRequest<costumeSkill2Respons>
    {
        public void Request(PresentEquip in_equip)
        {
            // The equip object passes unchanged into costumeSkill2Request and is serialized only
            // in the costumeSkill2 constructor.
            this.Request<costumeSkill2>(new costumeSkill2(new costumeSkill2Request(in_equip), new costumeSkill2.DelegateCostumeSkill2(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
