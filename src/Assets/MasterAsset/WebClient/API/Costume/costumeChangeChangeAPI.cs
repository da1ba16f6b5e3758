/*
 * Wraps costumeChangeChange so callers pass a character id and a costume id, and receive the
 * outcome through the inherited handlers.
 */
namespace WebClient.API
{
    public class costumeChangeChangeAPI : AppAPIRequest<costumeChangeChangeRespons>
    {
        public void Request(int in_characterId, int in_costumeId)
        {
            // Argument order is preserved into the request and then into the URL.
            this.Request<costumeChangeChange>(new costumeChangeChange(new costumeChangeChangeRequest(in_characterId, in_costumeId), new costumeChangeChange.DelegateCostumeChangeChange(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
