using System;
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	
	/// <summary>
	/// リクエスト用クラス
	/// </summary>
	public class giftListRequest {

		public giftListRequest()
		{
		}
	}

	/// <summary>
	/// レスポンス用クラス
	/// </summary>
	public class giftListRespons: ApiStructBase {
		public Gift 	responce;

		#region class
		[Serializable]
		public class Gift {
			public List<GiftItem> gifts;	

			public Gift(){}
		}
		#endregion


		public giftListRespons() {
		}
	}


	/// <summary>
	/// ギフト一覧初期化
	/// </summary>
	public class giftList : ApiRequestBase {
		/// <summary>
		/// 成功した際のハンドラ
		/// </summary>
		private DelegateGiftList del_success;

		/// <summary>
		/// リクエスト用URIパス
		/// </summary>
		protected string requestPath = "api/gift/list";

		public giftList( giftListRequest req , DelegateGiftList func , DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
			param = GetJobParam;
			param.method_ = MethodType.GET;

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

			giftListRespons res = ParseResponse<giftListRespons>(json);
			res.update();

			//- 成功時にコールされる
			del_success( res , error );
		}
		/// <summary>
		/// レスポンスの取得
		/// </summary>
		public override ApiStructBase GetResponse(){
			return ParseResponse<giftListRespons>(json);
		}

		
		/// <summary>
		/// 更新用デリゲート
		/// </summary>
		public delegate void DelegateGiftList( giftListRespons res , ErrorClass error );

	}

	/// <summary>
	/// API リクエスト
	/// </summary>
	public class giftListAPI : AppAPIRequest<giftListRespons> {
		/// <summary>
		/// 初期化完了後コール
		/// </summary>
		public void Request () {
			Request<giftList> ( new giftList( new giftListRequest() , Success , Failure , TimeOut ));
		}
	}
}
