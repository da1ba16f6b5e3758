/*
 * Asks the server to show fever time for one event. showFeverTimeAPI.Request wraps the event id in
 * a showFeverTimeRequest and builds a showFeverTime job. The job fills the id into the eventDuel
 * path and issues a GET. It passes the parsed reply, which declares no fields of its own, to the
 * success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	/*** フィーバータイム表示へのリクエスト構造体
	 */
	public class showFeverTimeRequest
	{
		/// <summary>
		/// The constructor overwrites this, so the empty-string default holds only until then.
		/// </summary>
		public string eventId = string.Empty;

		public showFeverTimeRequest(string in_event_id)
		{
			this.eventId = in_event_id;
		}
	}
	/*** フィーバータイム表示へのレスポンス構造体
	 */
	public class showFeverTimeRespons : WebClient.Struct.ApiStructBase
	{
	}
	/*** フィーバータイム表示APIリクエスト用クラス
	 */
	public class showFeverTime : ApiRequestBase
	{

		// デリゲート型宣言
		public delegate void DelegateshowFeverTime(showFeverTimeRespons res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateshowFeverTime del_success = null;

		/// リクエストパス
		protected string requestPath = "api/eventDuel/showFeverTime/{0}";

		/// コンストラクタ
		public showFeverTime(showFeverTimeRequest req, DelegateshowFeverTime func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;
			// With id ev01 the path becomes api/eventDuel/showFeverTime/ev01; a null id is
			// formatted as an empty segment.
			this.param.url_ = string.Format(this.param.url_, req.eventId );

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
			showFeverTimeRespons response = this.ParseResponse<showFeverTimeRespons>(this.json);
			// The parsed object carries only what ApiStructBase declares; this response type adds
			// nothing.
			response.update();
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			return this.ParseResponse<showFeverTimeRespons>(this.json);
		}
	}

	public class showFeverTimeAPI : AppAPIRequest<showFeverTimeRespons>
	{
		public showFeverTimeAPI()
		{
		}
		
		public void Request (string eventId)
		{
			//サーバーにリクエストを送る
			base.Request<showFeverTime>(new showFeverTime(new showFeverTimeRequest( eventId), new showFeverTime.DelegateshowFeverTime( Success ), new DelegateFailure( Failure ), new DelegateTimeOut( TimeOut )));
		}
	}

}
