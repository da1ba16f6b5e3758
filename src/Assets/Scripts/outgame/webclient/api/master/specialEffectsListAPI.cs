/*
 * Fetches the special effect list. specialEffectsListAPI.Request builds a specialEffectsList job
 * with an empty request and its own handlers. The job issues a GET to api/specialeffect, parses
 * the reply into specialEffectsListResponse and passes it on.
 */
using UnityEngine;
using WebClient.Struct;


namespace WebClient.API
{
	/*** 特殊演出リストへのリクエスト構造体
	 */
	public class specialEffectsListRequest
	{
		
		public specialEffectsListRequest()
		{
		}
	}
	/*** 特殊演出リストへのレスポンス構造体
	 */
	public class specialEffectsListResponse : WebClient.Struct.ApiStructBase
	{
		/// <summary>
		/// The list sits one level down, so callers read res.responce.specialEffects. Both levels
		/// start null, so both need a null check.
		/// </summary>
		public specialEffect responce = null;

		public class specialEffect
		{
			public System.Collections.Generic.List< WebClient.Struct.SpecialEffect > specialEffects = null;
		}
	}
	/*** 特殊演出リストAPIリクエスト用クラス
	 */
	public class specialEffectsList : ApiRequestBase
	{

		// デリゲート型宣言
		public delegate void DelegatePartyList(specialEffectsListResponse res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegatePartyList del_success = null;

		/// リクエストパス
		protected string requestPath = "api/specialeffect";

		/// コンストラクタ
		public specialEffectsList(specialEffectsListRequest req, DelegatePartyList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;

			this.del_success = func;
		}

		/// パスのプロパティ
		public override string Path {
			get { return this.requestPath; }
		}

		

		/// 通信成功時
		public override void Success (WWW www_)
		{
			base.Success(www_);
			specialEffectsListResponse response = this.ParseResponse<specialEffectsListResponse>(this.json);
			response.update();
			// The error held by the base class is passed even on this success path.
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			// Parses this.json again into a fresh object and, unlike Success, does not call
			// update() on it.
			return this.ParseResponse<specialEffectsListResponse>(this.json);
		}
	}

	public class specialEffectsListAPI : AppAPIRequest<specialEffectsListResponse>
	{
		public specialEffectsListAPI()
		{
		}

		public void Request ()
		{
			//サーバーにリクエストを送る
			base.Request<specialEffectsList>(new specialEffectsList(new specialEffectsListRequest(), new specialEffectsList.DelegatePartyList( Success ), new DelegateFailure( Failure ), new DelegateTimeOut( TimeOut )));
		}
	}

}
