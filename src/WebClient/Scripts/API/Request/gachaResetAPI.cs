using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class gachaResetRequest   {
		public string	gashaId = string.Empty;

		public gachaResetRequest (string d_gashaId)
		{
			gashaId = d_gashaId;
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class gachaResetResponse: ApiStructBase {

		public gachaResetResponse() {
		}
	}

	/// <summary>
	/// ガチャリセット
	/// </summary>
	public class gachaReset : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGachaReset del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/gasha/reset/{0}";

		public gachaReset( gachaResetRequest req , DelegateGachaReset func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;
			param.url_ = string.Format (param.url_, req.gashaId);

			//- 成功時にコールされる
			del_success = func;
		}


		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		public override string Path{
			get{ return requestPath; }
		}
		/// <summary>
		/// 成功時のハンドラ
		/// </summary>
		public override void Success( WWW www_ ){
			base.Success(www_);

			gachaResetResponse res = new gachaResetResponse();
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<gachaResetResponse>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateGachaReset( gachaResetResponse res , ErrorClass error );

	}

	/// <summary>
	/// API リクエスト
	/// </summary>
	public class gachaResetAPI : AppAPIRequest<gachaResetResponse> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request ( string id ) {
			Request<gachaReset> ( new gachaReset( new gachaResetRequest(id) , Success , Failure , TimeOut ));
		}
	}

}
