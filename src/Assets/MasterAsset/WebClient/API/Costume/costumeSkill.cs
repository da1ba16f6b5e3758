/*
 * Raises a costume skill level with a GET to "api/costume/skill/{0}/{1}/{2}". The skill type,
 * costume id and level step fill the three segments in that order. The reply carries a
 * CostumeLvUpData in costumeList. costumeSkillAPI builds the request, and Success parses, updates
 * and forwards the reply.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///コスチュームのスキルレベルアップ
	/// </summary>
    public class costumeSkillRequest {
		/// <summary>
		/// The field order here is the URL slot order: skillType, then costumeId, then upLv.
		/// </summary>
		public int skillType;
		public int costumeId;
		public int upLv;

		public costumeSkillRequest(int in_skillType, int in_costumeId, int in_upLv)	{
			skillType = in_skillType;
			costumeId = in_costumeId;
			upLv = in_upLv;
		}
	}
	 
	/// <summary>
	/// costumeList holds one CostumeLvUpData, the same type returned by the strength calls.
	/// </summary>
	public class costumeSkillRespons : WebClient.Struct.ApiStructBase {
		public WebClient.Struct.CostumeLvUpData costumeList;
	}

    public class costumeSkill : ApiRequestBase
    {
        public delegate void DelegateCostumeSkill(costumeSkillRespons res, ErrorClass error);
        private DelegateCostumeSkill del_success;
        
        protected string requestPath = "api/costume/skill/{0}/{1}/{2}";

        public costumeSkill(costumeSkillRequest req, DelegateCostumeSkill func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
			// For example, skill type 1, costume 20 and upLv 3 fill the slots as "1/20/3".
			// Swapping arguments would target a different costume or skill.
			param.url_ = string.Format(param.url_, req.skillType, req.costumeId, req.upLv);

            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// Parsed, updated and then passed to the delegate.
			costumeSkillRespons result = ParseResponse<costumeSkillRespons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Another parse of json, without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<costumeSkillRespons>(json);
        }
    }    
}
