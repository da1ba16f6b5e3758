/*
 * Fetches the weapons for one character with a GET whose last path segment is the character id,
 * for example "api/weapon/list/3" for id 3. Success maps the decrypted reply to weaponListRespons,
 * calls update and hands it to the success delegate with the error field.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class weaponList : ApiRequestBase
    {
		public delegate void DelegateWeaponList(weaponListRespons res, ErrorClass error);

		private DelegateWeaponList del_success;

		protected string requestPath = "api/weapon/list/{0}";

        public weaponList(weaponListRequest req, DelegateWeaponList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
			param      = GetJobParam;
            param.method_ = MethodType.GET;

			param.url_ = string.Format(param.url_, req.characterId);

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

			weaponListRespons res = ParseResponse<weaponListRespons> (json);
            res.update();

			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<weaponListRespons>(json);
		}
    }
}
