using WebClient.Struct;

namespace WebClient.API
{
#if false // the copy of duelListRequest and duelListRespons in Assets/0_MasterAsset/WebClient/API/Duel/duelList.cs is built
	public class duelListRequest
	{
		public string id = string.Empty;				//!< 友達ID

		public duelListRequest( string in_id )	{ id = in_id; }
	}

	public class duelListRespons : ApiStructBase
	{
		public DuelPrtyListList_Base data;
	}
#endif

	public class duelList : ApiRequestBase
	{
		public delegate void DelegateDuelList( duelListRespons res , ErrorClass error );
		private DelegateDuelList del_success;

		protected string requestPath = "api/duel/list";

		public duelList(
			duelListRequest req,
			DelegateDuelList func,
			DelegateFailure failure,
			DelegateTimeOut time_out)
			: base(failure,time_out)
		{
			param = GetJobParam ;
			param.method_ = MethodType.GET ;
			param.url_ += req.id;

			this.del_success = func;
		}

		public override string Path
		{
			get
			{
				return this.requestPath;
			}
		}

		public override void Success(UnityEngine.WWW www_)
		{
			base.Success(www_);

			duelListRespons res = ParseResponse<duelListRespons>(json);
			res.update();

			del_success( res , this.error );
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<duelListRespons>(json);
		}

	}

	public class duelListAPI : AppAPIRequest<duelListRespons>
	{

		public duelListAPI()
		{

		}

		public void Request( string id = "" )
		{
			Request<duelList>( new duelList( new duelListRequest( id ), Success, Failure, TimeOut ) );
		}
	}
}
