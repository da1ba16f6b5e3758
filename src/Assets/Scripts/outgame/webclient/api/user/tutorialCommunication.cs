/*
 * Sends a tutorial talk step given as text. A tutorialCommunicationRequest holds the step string.
 * The tutorialCommunication job formats it into api/tutorial/{0}, the same template that tutorial
 * uses, and issues a GET. It hands the parsed response, which has no fields of its own, to the
 * success delegate after update().
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	//==============================================================================
	/*
	* チュ-トリアルトーク
	*/
	//==============================================================================
	public class tutorialCommunicationRequest
	{
		/// <summary>
		/// Replaced by the constructor argument, which may be null.
		/// </summary>
		public string step = string.Empty;


		public tutorialCommunicationRequest (string m_step)
		{
			step = m_step;
		}
	}
	
	//==============================================================================
	/*
	* チュートリアルトークレスポンス構造体
	*/
	//==============================================================================
	public class tutorialCommunicationResponse : WebClient.Struct.ApiStructBase
	{

	}
	//==============================================================================
	/*
	* チュートリアルトークAPIリクエスト用クラス
	*/
	//==============================================================================
	public class tutorialCommunication : ApiRequestBase
	{
		
		// デリゲート型宣言
		public delegate void DelegateTutorialCommunication(tutorialCommunicationResponse res, ErrorClass error);
		
		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTutorialCommunication del_success = null;
		
		/// リクエストパス
		protected string requestPath = "api/tutorial/{0}";
		
		/// コンストラクタ
		public tutorialCommunication (tutorialCommunicationRequest req, DelegateTutorialCommunication func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;
			// Step 4 gives api/tutorial/4; a null step gives api/tutorial/ with an empty segment.
			this.param.url_ = string.Format (this.param.url_, req.step);
			
			this.del_success = func;
		}
		
		/// パスのプロパティ
		public override string Path {
			get { return this.requestPath; }
		}
		
		
		
		/// 通信成功時
		public override void Success (WWW www_)
		{
			base.Success (www_);
			tutorialCommunicationResponse response = this.ParseResponse<tutorialCommunicationResponse>(this.json);
			// update() runs before the callback.
			response.update ();
			// func is called without a guard, and this.error comes with the response.
			this.del_success (response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			// Parses this.json again without update().
			return this.ParseResponse<tutorialCommunicationResponse>(this.json);
		}
	}
}
