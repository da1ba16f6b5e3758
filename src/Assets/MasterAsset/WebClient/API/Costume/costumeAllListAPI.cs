/*
 * Starts a costumeAllList request with no arguments and routes the outcome to the inherited
 * handlers.
 */
namespace WebClient.API
{
    public class costumeAllListAPI : AppAPIRequest<costumeAllListRespons>
    {
        public void Request()
        {
            this.Request<costumeAllList>(new costumeAllList(new costumeAllListRequest(), new costumeAllList.DelegateCostumeAllList(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
