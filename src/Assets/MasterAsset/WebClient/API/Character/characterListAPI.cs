/*
 * Starts a characterList request with no arguments and routes its outcome to the inherited
 * handlers.
 */
namespace WebClient.API
{
    public class characterListAPI : AppAPIRequest<characterListRespons>
    {
        public void Request()
        {
            this.Request<characterList>(new characterList(new characterListRequest(), new characterList.DelegateCharacterList(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
