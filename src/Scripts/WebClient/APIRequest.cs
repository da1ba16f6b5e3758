/*
 * Declares failure and timeout callbacks taking an ErrorClass, and a request base limited to
 * ApiStructBase replies.
 */
using UnityEngine;

using WebClient.API;
using WebClient.Struct;

namespace WebClient {
    public delegate void DelegateFailure(ErrorClass error);
    public delegate void DelegateTimeOut(ErrorClass error);

    public abstract class AppAPIRequest<RES> : APIRequest<RES> where RES : ApiStructBase
	{
        protected AppAPIRequest(){}
    }
}
