/*
 * Sends a POST that selects a guild for an event, with both ids in the path and no body set here.
 * Success does not parse the reply; it builds an empty eventGvgSelectGuildResponse, runs update
 * and hands it, with the error, to the stored delegate. GetResponse, by contrast, parses json into
 * that same field-less type.
 */
namespace WebClient.API
{
	public class eventGvgSelectGuildRequest
	{
		public int eventId;
		public int guildId;

		public eventGvgSelectGuildRequest( int eventId, int guildId )
		{
			this.eventId = eventId;
			this.guildId = guildId;
		}

	}

	public class eventGvgSelectGuildResponse : WebClient.Struct.ApiStructBase
	{

	}

	public class eventGvgSelectGuild : ApiRequestBase
	{
		public delegate void DelegateFunc( eventGvgSelectGuildResponse res , ErrorClass error );
		private DelegateFunc del_success;

		/// <summary>
		/// {eventId} {guildId}
		/// </summary>
		protected string requestPath = "api/event/{0}/guild/{1}";

		public eventGvgSelectGuild(
			eventGvgSelectGuildRequest req ,
			DelegateFunc func ,
			DelegateFailure failure ,
			DelegateTimeOut time_out
			)
			: base( failure , time_out )
		{
			param = GetJobParam;
			// This call is POST, while the other requests in this document are GET; event 4 with
			// guild 9 gives api/event/4/guild/9.
			param.method_ = MethodType.POST;
			param.url_ = string.Format(param.url_, req.eventId, req.guildId );

			this.del_success = func;
		}

		public override string Path
		{
			get
			{
				return this.requestPath;
			}
		}

		public override void Success(UnityEngine.WWW www)
		{
			base.Success(www);

			// The response type declares no fields, so a fresh instance is passed on without
			// reading json.
			eventGvgSelectGuildResponse response = new eventGvgSelectGuildResponse();
			response.update();
			del_success(response, this.error);
		}

		public override WebClient.Struct.ApiStructBase GetResponse()
		{
			return ParseResponse<eventGvgSelectGuildResponse>(json);
		}
	}

	public class eventGvgSelectGuildAPI : AppAPIRequest<eventGvgSelectGuildResponse>
	{
		public eventGvgSelectGuildAPI()
		{

		}

		public void Request( int eventId, int guildId )
		{
			Request<eventGvgSelectGuild>(new eventGvgSelectGuild(new eventGvgSelectGuildRequest(eventId, guildId), Success, Failure, TimeOut));
		}
	}
}
