/*
 * Sends equipment data as a POST to "api/weapon/skill2", with the PresentEquip serialized to JSON
 * by JsonMapper and stored as the raw UTF-8 body instead of form fields. Success maps the
 * decrypted reply to weaponSkill2Respons, calls update and passes it to the success delegate with
 * the error field.
 */
using System.Net;
using UnityEngine;

using LitJson;
using WebClient.Struct;

namespace WebClient.API
{
    public class weaponSkill2 : ApiRequestBase
    {
		public delegate void DelegateWeaponSkill2(weaponSkill2Respons res, ErrorClass error);

		private DelegateWeaponSkill2 del_success;

		protected string requestPath = "api/weapon/skill2";

        public weaponSkill2(weaponSkill2Request req, DelegateWeaponSkill2 func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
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

			weaponSkill2Respons res = ParseResponse<weaponSkill2Respons> (json);
            res.update();

			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<weaponSkill2Respons>(json);
		}

    }
}
