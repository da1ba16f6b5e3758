/*
 * Wraps costumeChangeList so callers pass only a character id.
 */
namespace WebClient.API
{
    public class costumeChangeListAPI : AppAPIRequest<costumeChangeListRespons>
    {
        public void Request(int in_characterId)
        {
            // The id goes through costumeChangeListRequest into the single URL slot.
            this.Request<costumeChangeList>(new costumeChangeList(new costumeChangeListRequest(in_characterId), new costumeChangeList.DelegateCostumeChangeList(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
