/*
 * Downloads one table of master data by name. titleMasterAPI.Request stores the table name and
 * count in a titleMasterRequest. The titleMaster job formats both into api/title/master/{0}/{1}
 * and issues a GET. It delivers the parsed titleMasterResponse, whose MasterData holds a page, a
 * maxPage and the data as one string.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	//==============================================================================
    /**
     * タイトル更新時にマスターデータ受けるように
     */
	//==============================================================================
	public class titleMasterRequest
	{
		public string master_table_name_ = string.Empty;
		/// <summary>
		/// Kept as a string and inserted as written, so callers supply it already formatted.
		/// </summary>
		public string count_ = string.Empty;

		public titleMasterRequest( string in_master_table_name, string in_count  )
		{
			this.master_table_name_ = in_master_table_name;
			this.count_ = in_count;
		}
	};



	//==============================================================================
	/**
	 * 該当命となるGetMasterDB用の構造体
	 */
	//==============================================================================
	public class titleMasterResponse : WebClient.Struct.ApiStructBase
	{
        /// <summary>
        /// Null until parsing fills it, so check it before reading page or stringData.
        /// </summary>
        public MasterData masterData = null;
		
		public class MasterData
		{
			public int page;
			/// <summary>
			/// Nothing here compares page with maxPage or requests more; that is left to the
			/// caller.
			/// </summary>
			public int maxPage;
			public string stringData;
		};
	}

	//==============================================================================
	/**
	 * 該当命となるGetMasterDB用のAPI
	 */
	//==============================================================================
	public class titleMaster : ApiRequestBase
	{
		// デリゲート型宣言
		public delegate void DelegateTitleMaster(titleMasterResponse res, ErrorClass error);
		
		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTitleMaster del_success = null;
		
		/// リクエストパス
		protected string requestPath = "api/title/master/{0}/{1}";
		
		/// コンストラクタ
		public titleMaster(titleMasterRequest req, DelegateTitleMaster func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			param.method_ = MethodType.GET;

			// With table card and count 0 the path becomes api/title/master/card/0; a null
			// argument becomes an empty segment.
			this.param.url_ = string.Format( this.param.url_, req.master_table_name_, req.count_ );
			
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
			titleMasterResponse response = this.ParseResponse<titleMasterResponse>(this.json);
			response.update();
			// update() runs before the delegate, and this.error is passed along with the parsed
			// data.
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			return this.ParseResponse<titleMasterResponse>(this.json);
		}
	}
	
	public class titleMasterAPI : AppAPIRequest<titleMasterResponse>
	{
		public titleMasterAPI()
		{
		}
		
		public void Request ( string in_master_table_name, string in_count )
		{
			//サーバーにリクエストを送る
			base.Request<titleMaster>(
				new titleMaster(
					new titleMasterRequest( in_master_table_name, in_count ), 
					new titleMaster.DelegateTitleMaster( Success ), 
					new DelegateFailure( Failure ),
                    new DelegateTimeOut(TimeOut)
                    )
                );
		}
	}
}
