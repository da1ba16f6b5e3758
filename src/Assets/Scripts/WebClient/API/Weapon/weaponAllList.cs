/*
 * Fetches the full weapon list with a GET to the server root plus "api/weapon/list", with no
 * arguments filled into the URL. Success lets the base decrypt the body, maps it to
 * weaponAllListRespons, calls update and passes it with the error field to the success delegate.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class weaponAllList : ApiRequestBase
    {
		public delegate void DelegateWeaponAllList(weaponAllListRespons res, ErrorClass error);

		private DelegateWeaponAllList del_success;

		protected string requestPath = "api/weapon/list";

        public weaponAllList(weaponAllListRequest req, DelegateWeaponAllList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
			param      = GetJobParam;
            param.method_ = MethodType.GET;

			param.url_ = string.Format(param.url_);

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

			weaponAllListRespons res = ParseResponse<weaponAllListRespons> (json);
            res.update();

			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<weaponAllListRespons>(json);
		}
    }
}
