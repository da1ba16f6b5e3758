/*
 * Wraps duel; with no argument it requests the base path without an id segment.
 */
namespace WebClient.API
{
    public class duelAPI : AppAPIRequest<duelRespons>
    {
        /// <summary>
        /// The default "" reaches duelRequest as empty, so no "/id" is appended.
        /// </summary>
        public void Request(string id = "")
        {
            this.Request<duel>(new duel(new duelRequest(id), new duel.DelegateDuel(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
