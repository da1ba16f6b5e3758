/*
 * Tells the server to show one event message. titleShowEventMessageAPI.Request wraps an int id in
 * a titleShowEventMessageRequest. The titleShowEventMessage job formats it into
 * api/title/showEventMessage/{0} and issues a GET. It hands the parsed reply, which adds no fields
 * to ApiStructBase, to the success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
//==============================================================================
/**
* イベントメッセージ表示リクエスト構造体
*/
//==============================================================================
	public class titleShowEventMessageRequest
	{
		/// <summary>
		/// Any int is accepted, including zero and negatives, and is written into the path as is.
		/// </summary>
		public int show_id;

		public titleShowEventMessageRequest ( int in_show_id)
		{
			this.show_id = in_show_id;
		}
	}



//==============================================================================
/**
* イベントメッセージ表示レスポンス構造体
*/
//==============================================================================
	public class titleShowEventMessageResponse : WebClient.Struct.ApiStructBase
	{
	}

//==============================================================================
/**
* イベントメッセージ表示APIリクエスト用クラス
*/
//==============================================================================
	public class titleShowEventMessage : ApiRequestBase
	{
		// デリゲート型宣言
		public delegate void DelegateTitleHome(titleShowEventMessageResponse res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTitleHome del_success = null;

		/// リクエストパス
		protected string requestPath = "api/title/showEventMessage/{0}";

		/// コンストラクタ
		public titleShowEventMessage(titleShowEventMessageRequest req, DelegateTitleHome func, DelegateFailure failure, DelegateTimeOut time_out ) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;
			// With show_id 42 the path becomes api/title/showEventMessage/42; a negative id gives
			// a segment such as -1.
			this.param.url_ = string.Format( this.param.url_, req.show_id);

			// The delegate type is the one nested in this class, not titleHome's type of the same
			// name.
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
			titleShowEventMessageResponse response = this.ParseResponse<titleShowEventMessageResponse>(this.json);
			response.update();
			// update() runs first, and this.error travels with the response.
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			// Parses this.json again without update().
			return this.ParseResponse<titleShowEventMessageResponse>(this.json);
		}
	}

	public class titleShowEventMessageAPI : AppAPIRequest<titleShowEventMessageResponse>
	{
		public titleShowEventMessageAPI()
		{
		}

		public void Request ( int in_show_id )
		{
			//サーバーにリクエストを送る
			base.Request<titleShowEventMessage>(
				new titleShowEventMessage(
					new titleShowEventMessageRequest( in_show_id ), 
					new titleShowEventMessage.DelegateTitleHome( Success ), 
					new DelegateFailure( Failure ), 
					new DelegateTimeOut( TimeOut )
				)
			);
		}
	}

}
