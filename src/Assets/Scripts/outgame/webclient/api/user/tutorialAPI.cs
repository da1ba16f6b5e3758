/*
 * Reports tutorial progress by step number. tutorialAPI.Request wraps the step in a
 * tutorialRequest. The tutorial job formats it into api/tutorial/{0} and issues a GET. After
 * update(), it passes the parsed reply, which adds nothing to ApiStructBase, to the success
 * delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	//==============================================================================
	/*
	* チュートリアル進行
	*/
	//==============================================================================
	public class tutorialRequest
	{
		/// <summary>
		/// Any int is accepted and written into the path unchecked.
		/// </summary>
		public int tutorialStep;

		public tutorialRequest(int in_tutorialStep)
		{
			tutorialStep = in_tutorialStep;
		}
	}
	
	//==============================================================================
	/*
	* チュートリアル進行レスポンス構造体
	*/
	//==============================================================================
	public class tutorialRespons : WebClient.Struct.ApiStructBase
	{
	}
	//==============================================================================
	/*
	* チュートリアル進行APIリクエスト用クラス
	*/
	//==============================================================================
	public class tutorial : ApiRequestBase
	{
		
		// デリゲート型宣言
		public delegate void DelegateTutorial(tutorialRespons res, ErrorClass error);
		
		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTutorial del_success = null;
		
		/// リクエストパス
		protected string requestPath = "api/tutorial/{0}";
		
		/// コンストラクタ
		public tutorial(tutorialRequest req, DelegateTutorial func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;
			// Step 3 gives api/tutorial/3, the same path that tutorialCommunication builds from
			// the string 3.
			this.param.url_ = string.Format(this.param.url_, req.tutorialStep);
			
			// Invoked later with no null check, so func must be supplied.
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
			tutorialRespons response = this.ParseResponse<tutorialRespons>(this.json);
			response.update();
			// this.error travels with the response even on success.
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			// Parses this.json again without update().
			return this.ParseResponse<tutorialRespons>(this.json);
		}
	}
	
	public class tutorialAPI : AppAPIRequest<tutorialRespons>
	{
		public tutorialAPI()
		{
		}
		
		/// <summary>
		/// Each call builds a fresh request and job.
		/// </summary>
		public void Request (int tutorialStep)
		{
			//サーバーにリクエストを送る
			base.Request<tutorial>(new tutorial(new tutorialRequest(tutorialStep), new tutorial.DelegateTutorial( Success ), new DelegateFailure( Failure ), new DelegateTimeOut( TimeOut )));
		}
	}
}
