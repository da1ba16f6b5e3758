/*
 * Fetches duel party info for an id and a type over GET. duelPartyInfoAPI.Request wraps both
 * strings in duelPartyInfoRequest, and the duelPartyInfo constructor fills them into the URL.
 * Success then parses the reply into duelPartyInfoRespons, calls update on it and hands it, with
 * the current error, to the caller's delegate.
 */
using WebClient.Struct;

namespace WebClient.API
{
	public class duelPartyInfoRequest
	{
		public string	id		= string.Empty;				//!< 友達ID
		public string	type	= string.Empty;				//!< タイプ

		public duelPartyInfoRequest( string in_id , string in_type )
		{
			id		= in_id;
			type	= in_type;
		}
	}

	public class duelPartyInfoRespons : ApiStructBase
	{
		public DuelPrtyList	partyList;
	}

	public class duelPartyInfo : ApiRequestBase
	{
		public delegate void DelegateDuel( duelPartyInfoRespons res , ErrorClass error );
		private DelegateDuel	del_success;

		protected string requestPath = "api/duel/partyInfo/{0}/{1}";

		public duelPartyInfo(
			duelPartyInfoRequest req,
			DelegateDuel func,
			DelegateFailure failure,
			DelegateTimeOut time_out)
			: base(failure,time_out)
		{
			param		= GetJobParam;
			param.method_	= MethodType.GET;
			// string.Format puts id into {0} and type into {1}; when param.url_ carries the
			// requestPath template, id "12" and type "3" give api/duel/partyInfo/12/3.
			param.url_		= string.Format( param.url_ , req.id , req.type );

			this.del_success = func;
		}

		public override string Path
		{
			get
			{
				return this.requestPath;
			}
		}

		public override void Success( UnityEngine.WWW www_ )
		{
			base.Success( www_ );

			duelPartyInfoRespons res = ParseResponse<duelPartyInfoRespons>( json );
			res.update();

			del_success.Invoke( res , this.error );
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<duelPartyInfoRespons>(json);
		}
	}

	public class duelPartyInfoAPI : AppAPIRequest<duelPartyInfoRespons>
	{
		public duelPartyInfoAPI()
		{
		}

		public void Request( string id , string type )
		{
			Request<duelPartyInfo>( new duelPartyInfo( new duelPartyInfoRequest( id , type ) , Success , Failure , TimeOut ) );
		}
	}
}
