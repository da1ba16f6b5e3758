/*
 * Wraps costumeList so callers pass just a character id.
 */
namespace WebClient.API
{
    public class costumeListAPI : AppAPIRequest<costumeListRespons>
    {
        public void Request(int in_characterId)
        {
            // The id travels unchanged through costumeListRequest into the URL slot.
            this.Request<costumeList>(new costumeList(new costumeListRequest(in_characterId), new costumeList.DelegateCostumeList(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
