/*
 * Wraps costumeEvol so callers pass one id, which is forwarded unchanged.
 */
namespace WebClient.API
{
    public class costumeEvolAPI : AppAPIRequest<costumeEvolRespons>
    {
        public void Request(int in_id)
        {
            this.Request<costumeEvol>(new costumeEvol(new costumeEvolRequest(in_id), new costumeEvol.DelegateCostumeEvol(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
