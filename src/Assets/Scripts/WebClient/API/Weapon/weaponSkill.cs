/*
 * Requests a weapon skill level-up by a GET whose three path segments are skill type, weapon id
 * and levels, in that order. Success maps the decrypted reply to weaponSkillRespons, calls update
 * and passes it to the success delegate.
 */
using System.Net;

using WebClient.Struct;
using UnityEngine;

namespace WebClient.API
{
    public class weaponSkill : ApiRequestBase
    {
		public delegate void DelegateWeaponSkill(weaponSkillRespons res, ErrorClass error);

		private DelegateWeaponSkill del_success;

		protected string requestPath = "api/weapon/skill/{0}/{1}/{2}";

        public weaponSkill(weaponSkillRequest req, DelegateWeaponSkill func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
			param      = GetJobParam;
            param.method_ = MethodType.GET;

			// Argument order must match the placeholders: type 1, weapon 20 and level 3 give
			// "skill/1/20/3".
			param.url_ = string.Format(param.url_, req.skillType, req.weaponeId, req.upLv);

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

			weaponSkillRespons res = ParseResponse<weaponSkillRespons> (json);
            res.update();

			del_success (res, error); // コール
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<weaponSkillRespons>(json);
		}

    }
}
