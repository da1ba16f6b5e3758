/*
 * Strengthens a weapon by a GET whose two path segments are the weapon id and the level count, so
 * id 5 and 2 levels give "api/weapon/strength/5/2". Success maps the decrypted reply to
 * weponStrengthRespons, calls update and passes it with the error field to the success delegate.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class weponStrength : ApiRequestBase
    {
		public delegate void DelegateWeponStrength(weponStrengthRespons res, ErrorClass error);

		private DelegateWeponStrength del_success;

		protected string requestPath = "api/weapon/strength/{0}/{1}";

        public weponStrength(weponStrengthRequest req, DelegateWeponStrength func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
			param      = GetJobParam;
            param.method_ = MethodType.GET;

			param.url_ = string.Format(param.url_, req.weaponId, req.upLv);

			del_success = func;
        }

	    public override string Path
	    {
		    get
		    {
				return requestPath;
			}
		}

		public override void Success (WWW www_)
		{
			base.Success (www_);

			weponStrengthRespons res = ParseResponse<weponStrengthRespons> (json);
            res.update();

			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<weponStrengthRespons>(json);
		}
    }
}
