/*
 * Strengthens a weapon with a POST to "api/weapon/strength2" whose body is the PresentEquip
 * serialized to JSON and stored as UTF-8 bytes. For such a raw body, HttpJobParam.addMethodInfo
 * adds a JSON Content-Type header. Success maps the decrypted reply to weaponStrength2Respons,
 * calls update and passes it on.
 */
using System.Net;

using LitJson;
using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class weaponStrength2 : ApiRequestBase
    {
		public delegate void DelegateWeaponStrength2(weaponStrength2Respons res, ErrorClass error);

		private DelegateWeaponStrength2 del_success;

		protected string requestPath = "api/weapon/strength2";

        public weaponStrength2(weaponStrength2Request req, DelegateWeaponStrength2 func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
			param      = GetJobParam;
            param.method_ = MethodType.POST;

            param.setPostParam(JsonMapper.ToJson(req.equip));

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

			weaponStrength2Respons res = ParseResponse<weaponStrength2Respons> (json);
            res.update();

			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<weaponStrength2Respons>(json);
		}

    }
}
