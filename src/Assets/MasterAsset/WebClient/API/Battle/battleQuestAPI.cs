/*
 * Thin wrapper that sends a battleQuest for a target user and party number, and routes the outcome
 * to its inherited Success, Failure and TimeOut handlers.
 */
namespace WebClient.API
{
    public class battleQuestAPI : AppAPIRequest<battleQuestResponse>
    {

        public void Request(string targetUserId, string partyNo)
        {
            // Both ids are strings and pass unchanged into battleQuestlRequest.
            this.Request<battleQuest>(new battleQuest(new battleQuestlRequest(targetUserId, partyNo), new battleQuest.DelegateBattleDuel(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
