/*
 * The POST form of the costume skill level-up. Instead of path slots, the request carries a
 * PresentEquip object that is serialized to JSON with LitJson and set as the post body of
 * "api/costume/skill2". The reply carries a CostumeLvUpData. costumeSkill2API starts the call, and
 * Success parses, updates and forwards the reply.
 */
using UnityEngine;
using WebClient.Struct;
using LitJson;

namespace WebClient.API
{
    /// <summary>
    /// コスチュームのスキルレベルアップ
    /// </summary>
    public class costumeSkill2Request
    {
        /// <summary>
        /// The whole object is serialized as the request body, so all of its public data becomes
        /// part of what is sent.
        /// </summary>
        public PresentEquip equip;

        public costumeSkill2Request(PresentEquip in_equip)
        {
            equip = in_equip;
        }
    }

    public class costumeSkill2Respons : WebClient.Struct.ApiStructBase
    {
        public WebClient.Struct.CostumeLvUpData costumeList;
    }

    public class costumeSkill2 : ApiRequestBase
    {
        public delegate void DelegateCostumeSkill2(costumeSkill2Respons res, ErrorClass error);
        private DelegateCostumeSkill2 del_success;
        
        protected string requestPath = "api/costume/skill2";

        public costumeSkill2(costumeSkill2Request req, DelegateCostumeSkill2 func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            // Switches to POST. The body is the JSON text of req.equip produced by
            // JsonMapper.ToJson, and the path takes no parameters.
            param.method_ = MethodType.POST;
            param.setPostParam(JsonMapper.ToJson(req.equip));

            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// Parsed and updated before the delegate gets it with the inherited error.
			costumeSkill2Respons result = ParseResponse<costumeSkill2Respons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Separate parse of json without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<costumeSkill2Respons>(json);
        }
    }    
}
