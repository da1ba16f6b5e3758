/*
 * Wraps costumeStrength so callers pass a costume id and a level step in URL order.
 */
namespace WebClient.API
{
    public class costumeStrengthAPI : AppAPIRequest<costumeStrengthRespons>
    {
        public void Request(int in_costumeId, int in_upLv)
        {
            // Both ints keep their order through costumeStrengthRequest into the path.
            this.Request<costumeStrength>(new costumeStrength(new costumeStrengthRequest(in_costumeId, in_upLv), new costumeStrength.DelegateCostumeStrength(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
