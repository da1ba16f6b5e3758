/*
 * Changes a character's equipment by issuing a GET to "api/character/equip/{0}/{1}/{2}". The
 * character, weapon and costume ids become the three path segments. The response type declares no
 * fields of its own, so the callback mainly signals completion through the inherited error and
 * base data. characterEquipAPI builds the request and binds its handlers.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	///キャラの装備変更API
	///キャラID
	///武器ID
	///コスチュームID
	/// </summary>
    public class characterEquipRequest {
		/// <summary>
		/// The three ids fill the path slots in declaration order: character, weapon, costume.
		/// </summary>
		public int character_id_;
		public int weapon_id_;
		public int costume_id_;

		public characterEquipRequest(int in_character_id, int in_weapon_id, int in_costume_id)	{
			character_id_ = in_character_id;
			weapon_id_ = in_weapon_id;
			costume_id_ = in_costume_id;
		}
	}
	 
	/// <summary>
	/// Declares no fields beyond ApiStructBase.
	/// </summary>
	public class characterEquipRespons : WebClient.Struct.ApiStructBase {
	}

    public class characterEquip : ApiRequestBase
    {
        public delegate void DelegateCharacterList(characterEquipRespons res, ErrorClass error);
        private DelegateCharacterList del_success;
        
        protected string requestPath = "api/character/equip/{0}/{1}/{2}";

        public characterEquip(characterEquipRequest req, DelegateCharacterList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
        {
            param = GetJobParam;
            param.method_ = MethodType.GET;
			// For example, character 3, weapon 12 and costume 5 fill the three slots as "3/12/5".
			// Passing the ids in another order would equip different items.
			param.url_ = string.Format(param.url_, req.character_id_, req.weapon_id_, req.costume_id_);

            del_success = func;
        }

        public override string Path
        {
            get { return requestPath; }
        }

        public override void Success(UnityEngine.WWW www_)
        {
            base.Success(www_);

			// Parsed, updated, then passed on with the inherited error.
			characterEquipRespons result = ParseResponse<characterEquipRespons>(json);
			result.update();
            del_success(result, error);
        }
        public override WebClient.Struct.ApiStructBase GetResponse()
        {
            return ParseResponse<characterEquipRespons>(json);
        }
    }    
}
