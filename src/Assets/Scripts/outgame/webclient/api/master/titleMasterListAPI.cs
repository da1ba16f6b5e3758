/*
 * Fetches the master list for a given client version. titleMasterListAPI.Request puts the version
 * string into a titleMasterListRequest. The titleMasterList job formats it into
 * api/title/masterList/{0} and issues a GET. After update(), it delivers a titleMasterListRespons
 * holding a list of strings and an int masterVersion to the success delegate.
 */
using UnityEngine;
using WebClient.Struct;
using System.Collections.Generic;

namespace WebClient.API
{
	//==============================================================================
	/**
	 * 該当命となるmasertListの取得APIリクエスト用クラス
	 */
	//==============================================================================
	public class titleMasterListRequest
	{
		/// <summary>
		/// Inserted into the path verbatim, so version 1.2.0 gives api/title/masterList/1.2.0.
		/// </summary>
		public string cliantVersion = string.Empty;
		
		public titleMasterListRequest(string in_cliantVersion)
		{
			this.cliantVersion = in_cliantVersion;
		}
	};

	//==============================================================================
	/**
	 * 該当命となるmasertListの取得レスポンス用クラス
	 */
	//==============================================================================
	public class titleMasterListRespons : WebClient.Struct.ApiStructBase
	{
		/// <summary>
		/// Null until parsing fills it; the entries are plain strings.
		/// </summary>
		public List<string> masterData;
		/// <summary>
		/// An int, so it stays 0 if parsing never sets it.
		/// </summary>
		public int masterVersion;

		public titleMasterListRespons()
		{
		}

	}
	//==============================================================================
	/**
	 * 該当命となるmasertListの取得APIリクエスト用クラス
	 */
	//==============================================================================
	public class titleMasterList : ApiRequestBase
	{
		
		// デリゲート型宣言
		public delegate void DelegateTitleMasterList(titleMasterListRespons res, ErrorClass error);
		
		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTitleMasterList del_success = null;
		
		/// リクエストパス
		protected string requestPath = "api/title/masterList/{0}";
		
		/// コンストラクタ
		public titleMasterList(titleMasterListRequest req, DelegateTitleMasterList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;
			this.param.url_ = string.Format( this.param.url_, req.cliantVersion );
			this.del_success = func;
		}

		/// <summary>
		/// Returns the raw template with its placeholder; the formatted path is the one held in
		/// param.url_.
		/// </summary>
		public override string Path {
			get { return this.requestPath; }
		}

		
		/// 通信成功時
		public override void Success (WWW www_)
		{
			base.Success(www_);
			// Parsed only after base.Success has run.
			titleMasterListRespons response = this.ParseResponse<titleMasterListRespons>(this.json);
			response.update();
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			// Parses this.json again into a new object without calling update().
			return this.ParseResponse<titleMasterListRespons>(this.json);
		}
	}
	
	public class titleMasterListAPI : AppAPIRequest<titleMasterListRespons>
	{
		public titleMasterListAPI()
		{
		}

		/// <summary>
		/// Each call makes a new request and job from in_cliantVersion.
		/// </summary>
		public void Request( string in_cliantVersion )
		{
			//サーバーにリクエストを送る
			base.Request<titleMasterList>(
				new titleMasterList(
					new titleMasterListRequest( in_cliantVersion ), 
					new titleMasterList.DelegateTitleMasterList( Success ), 
					new DelegateFailure( Failure ),
					new DelegateTimeOut( TimeOut )
				)
			);
		}
	}
}
