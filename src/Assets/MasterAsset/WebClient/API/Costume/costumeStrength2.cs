/*
 * The POST form of costume strengthening. The request wraps a PresentEquip, which is serialized
 * with LitJson's JsonMapper.ToJson and set as the body of "api/costume/strength2". The reply
 * carries a CostumeLvUpData. costumeStrength2API starts the call, and Success parses, updates and
 * forwards the reply.
 */
using UnityEngine;
using WebClient.Struct;
using LitJson;

namespace WebClient.API
{
    public class costumeStrength2Request
    {
        /// <summary>
        /// Sent whole as the JSON body, so its public data determines what is sent.
        /// </summary>
        public PresentEquip equip;

        public costumeStrength2Request(PresentEquip in_equip)
        {
            equip = in_equip;
        }
    }

    public class costumeStrength2Respons : WebClient.Struct.ApiStructBase
    {
        public WebClient.Struct.CostumeLvUpData costumeList;
    }

    /// <summary>
    ///コスチュームの強化Api
    /// </summary>
    public class costumeStrength2 : ApiRequestBase
    {
        public delegate void DelegateCostumeStrength2(costumeStrength2Respons res, ErrorClass error);
        private DelegateCostumeStrength2 del_success;
        
        protected string requestPath = "api/costume/strength2";

        public costumeStrength2(costumeStrength2Request req, DelegateCostumeStrength2 func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            // Uses POST with the serialized equip as the body; the path has no slots to fill.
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

			// Parsed and updated, then passed to the delegate with the inherited error.
			costumeStrength2Respons result = ParseResponse<costumeStrength2Respons>(json);
			result.update();
            del_success(result, error);
        }
        /// <summary>
        /// Returns a fresh parse without update().
        /// </summary>
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<costumeStrength2Respons>(json);
        }
    }    
}
