/*
 * Wraps characterOffNewFlag so callers pass just a character id.
 */
namespace WebClient.API
{
    public class characterOffNewFlagAPI : AppAPIRequest<characterOffNewFlagRespons>
    {
        public void Request(int in_characterId)
        {
            // The id passes through characterOffNewFlagRequest unchanged into the URL.
            this.Request<characterOffNewFlag>(new characterOffNewFlag(new characterOffNewFlagRequest(in_characterId), new characterOffNewFlag.DelegateCharacterOffNewFlag(Success), new DelegateFailure(Failure), new DelegateTimeOut(TimeOut)));
        }
    }
   
}
