/*
 * Posts a timestamp string and receives remainingTime. informationRemainingTimeAPI.Request wraps
 * the timestamp in a request object. The informationRemainingTime constructor wraps it in
 * abt<string> and serializes it with LitJson into the POST body. Success parses
 * informationRemainingTimeRespons and passes it to the success delegate. The nested
 * DelegateInformationList here is its own type, separate from
 * informationList.DelegateInformationList despite the shared name.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// リクエスト情報
	public class informationRemainingTimeRequest
	{
		/// <summary>
		/// The empty-string initializer is overwritten by the constructor, so time holds whatever
		/// was passed, null included.
		/// </summary>
		public string time = string.Empty;

		// コンストラクタ
		public informationRemainingTimeRequest( string in_timestamp )
		{
			time = in_timestamp;
		}
	}

	// レスポンス情報
	public class informationRemainingTimeRespons : ApiStructBase
	{
		public int remainingTime;
	}

	// お知らせ情報生成
	public class informationRemainingTime : ApiRequestBase
	{
		// コンストラクタ
		public informationRemainingTime( informationRemainingTimeRequest req, DelegateInformationList func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			param = GetJobParam;
			param.method_ = MethodType.POST;
			// This job wraps its value in abt<string>, where informationRead uses abs<string>;
			// keep the wrapper type when changing the body.
			abt<string> data = new abt<string>( req.time );
			param.setPostParam( LitJson.JsonMapper.ToJson( data ) );
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateInformationList( informationRemainingTimeRespons res, ErrorClass error );
		private DelegateInformationList del_success;

		// パス
		protected string requestPath = "api/title/informationRemainingTime";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			base.Success( www_ );

			informationRemainingTimeRespons res = ParseResponse<informationRemainingTimeRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			return ParseResponse<informationRemainingTimeRespons>(json);
		}

	}

	// お知らせ情報生成
	public class informationRemainingTimeAPI : AppAPIRequest<informationRemainingTimeRespons>
	{
		// リクエスト
		public void Request( string in_timestamp )
		{
			Request<informationRemainingTime>( new informationRemainingTime( new informationRemainingTimeRequest( in_timestamp )
			                                                                , new informationRemainingTime.DelegateInformationList(Success)
			                                                                , new DelegateFailure(Failure)
			                                                                , new DelegateTimeOut(TimeOut)
			                                                              	));
		}
	}


}
