/*
 * Loads the present list for one character and present type. presentListAPI.Request builds a
 * presentListRequest from the character id and present type, the presentList constructor formats
 * both into the URL of a GET job, and the inherited Request sends it. On success the JSON is
 * parsed into presentListRespons, update() runs, and the stored callback gets the response with
 * the current error. The response combines experience and bond-level figures, per-character
 * campaign entries, level-up steps and the owned weapon and costume lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WebClient.API
{
	//リクエストのデータはココで用意しておく
	public class presentListRespons : WebClient.Struct.ApiStructBase
	{
		/// <summary>
		/// The top-level campaign fields sit beside campaignInfo, which repeats campaignType,
		/// campaignParam and campaignUpExp for each character id.
		/// </summary>
		public int normalUpExp;
		public int campaignUpExp;
		public int campaignType;
		public int campaignParam;
		public List<CharacterCampaignData> campaignInfo;
		public int tutorialFlg;//  チュートリアル中かどうか  1:チュートリアル中
		public int nowDearLevel;
		public int userBondsPoint;
		public int experiencePoint;
		public int beforeLevelExp;
		public int nowExp;
		public List<AfterLvInfo> afterLvInfo;

		// 所持武器一覧
		public List<PresentWeaponData> weaponList;
		// 所持衣装一覧
		public List<PresentCostumeData> costumeList;

		public class CharacterCampaignData
		{
			public int characterId;

			//0 = キャンペーン無し  
			//1 = 絆ポイント２倍化キャンペーン中  
			//2 = 経験値２倍化キャンペーン中
			public int campaignType;

			//キャンペーン対象キャラクター
			public int campaignParam;

			//特定のキャラ
			//Lvが上がった際に受ける恩恵
			public int campaignUpExp;
		}

		public class AfterLvInfo
		{
			public int afterDearLevel;
			public int mustBondsPoint;
			public int afterLevelExp;
		}

		/// <summary>
		/// Weapon and costume entries share the same shape apart from the id field, and created is
		/// kept as the server's string rather than parsed into a date.
		/// </summary>
		public class PresentWeaponData
		{
			//資産グループに持ってくるだけだから中身は見ない
			public int weaponId;   //武器ID
			public int cnt;        //プレゼント個数
			public int favorite;   //ユーザからのプレゼントお気に入りフラグ
			public int newFlg;     //新規フラグ
			public string created; //日時
		}

		/// <summary>
		/// Present衣装データ
		/// </summary>
		public class PresentCostumeData
		{
			//衣装グループに持ってくるだけだから中身は見ない
			public int costumeId;   //衣装ID
			public int cnt;        //プレゼント個数
			public int favorite;   //ユーザからのプレゼントお気に入りフラグ
			public int newFlg;     //新規フラグ
			public string created; //日時
		}
	}
	

	//サーバに問い合わせ
	public class presentList : ApiRequestBase
	{
		/// <summary>
		/// {0} takes the character id and {1} the present type, so character 3 with type 1 gives
		/// api/present/list/3/1.
		/// </summary>
		protected string requestPath = "api/present/list/{0}/{1}";
		public override string Path
		{
			get { return requestPath; }
		}

		public delegate void DelegatePresentList(presentListRespons res, ErrorClass error);
		private DelegatePresentList del_success;
		
		public presentList(presentListRequest req, DelegatePresentList func, DelegateFailure failure, DelegateTimeOut time_out)
			: base(failure, time_out)
		{
			this.param = this.GetJobParam;
			this.param.method_ = MethodType.GET;
			this.param.url_ = string.Format(this.param.url_, req.characterId, req.presentType);
			this.del_success = func;
		}

		public override void Success(WWW www_)
		{
			base.Success(www_);
			presentListRespons respons = ParseResponse<presentListRespons>(json);
			respons.update();
			del_success(respons, this.error);
		}

		public override Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<presentListRespons>(json);
		}
	}

	//ゲーム側から使用するWebApi呼び出しクラス
	public class presentListAPI : AppAPIRequest<presentListRespons>
	{
		public presentListAPI()
        {
        }

        public void Request(int in_characterId, int in_presentType)
        {
            // Argument order matters: the character id comes first and the present type second,
            // matching the URL placeholders.
            this.Request<presentList>(new presentList(new presentListRequest(in_characterId, in_presentType), Success, Failure, TimeOut));
        }
	}
}
