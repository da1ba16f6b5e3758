/*
 * Fetches the notice list with a GET request. informationListAPI.Request builds an informationList
 * job, which takes its job parameters from the base class and selects GET, and Success hands the
 * parsed informationListRespons to the caller's success delegate. The failure and time-out
 * delegates go straight to the base constructor.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	// お知らせ情報生成
	public class informationList : ApiRequestBase
	{
		// コンストラクタ
		public informationList( informationListRequest req, DelegateInformationList func, DelegateFailure failure, DelegateTimeOut time_out ):base( failure, time_out )
		{
			// param is taken from GetJobParam first, because the method is then set on that
			// object.
			param = GetJobParam;
			param.method_ = MethodType.GET;
			del_success = func;
		}

		// 成功(データ取得)
		public delegate void DelegateInformationList( informationListRespons res, ErrorClass error );
		private DelegateInformationList del_success;

		// パス
		protected string requestPath = "api/information";
		public override string Path {
			get {
				return requestPath;
			}
		}

		// 成功時
		public override void Success (WWW www_)
		{
			// base.Success runs before the inherited json and error fields are read below.
			base.Success( www_ );

			informationListRespons res = ParseResponse<informationListRespons> (json);
			res.update ();
			del_success( res, error );
		}

		// レスポンスを返却
		public override ApiStructBase GetResponse ()
		{
			// Parses json afresh and, unlike Success, does not call update() on the result.
			return ParseResponse<informationListRespons>(json);
		}

	}

	// お知らせ情報生成
	public class informationListAPI : AppAPIRequest<informationListRespons>
	{
		// リクエスト
		public void Request(  )
		{
			Request<informationList>( new informationList(  new informationListRequest()
														, new informationList.DelegateInformationList(Success)
														, new DelegateFailure(Failure)
			                                            , new DelegateTimeOut(TimeOut)
			                                            ));
		}
	}


}
