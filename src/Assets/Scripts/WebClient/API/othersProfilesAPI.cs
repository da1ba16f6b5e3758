/*
 * Request wraps the user id string in an othersProfilesRequest. It passes an othersProfiles job,
 * wired to this object's inherited Success, Failure and TimeOut handlers, to the generic Request.
 */
using WebClient.Struct;

namespace WebClient.API
{
    public class othersProfilesAPI : AppAPIRequest<othersProfilesRespons>
    {

        // リクエスト送信
        public void Request(string in_userId)
        {
            Request<othersProfiles>(new othersProfiles(new othersProfilesRequest(in_userId),
                                           new othersProfiles.DelegateUsersProfiles(Success),
                                           new DelegateFailure(Failure),
                                           new DelegateTimeOut(TimeOut)));
        }

    }
}
