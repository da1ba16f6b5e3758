/*
 * Asks the server to evolve one weapon with a GET whose last path segment is the weapon id, such
 * as "api/weapon/evol/12" for id 12. Success maps the decrypted reply to weaponEvolRespons, calls
 * update and passes it to the success delegate.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class weaponEvol : ApiRequestBase
    {
		public delegate void DelegateWeaponEvol(weaponEvolRespons res, ErrorClass error);

		private DelegateWeaponEvol del_success;

		protected string requestPath = "api/weapon/evol/{0}";

        public weaponEvol(weaponEvolRequest req, DelegateWeaponEvol func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
			param      = GetJobParam;
            param.method_ = MethodType.GET;

			param.url_ = string.Format(param.url_, req.weaponeId);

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

			weaponEvolRespons res = ParseResponse<weaponEvolRespons> (json);
            res.update();

			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<weaponEvolRespons>(json);
		}
    }
}
