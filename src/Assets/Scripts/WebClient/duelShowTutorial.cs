/*
 * Sends a GET to the duel tutorial endpoint with no parameters. duelShowTutorialRequest carries no
 * data, and the constructor never reads it. Success parses the reply into duelShowTutorialRespons,
 * which declares no fields of its own, runs update and passes it, with the error, to the stored
 * delegate.
 */
using WebClient.Struct;

namespace WebClient.API
{
	/// <summary>
	/// チュートリアル入力用クエリー
	/// </summary>
	public class duelShowTutorialRequest
	{
		public duelShowTutorialRequest()	{}
	}

	/// <summary>
	/// チュートリアル表示用レスポンス
	/// </summary>
	public class duelShowTutorialRespons : ApiStructBase
	{
	}

	public class duelShowTutorial : ApiRequestBase
	{
		public delegate void DelegateDuelShowTutorial( duelShowTutorialRespons res , ErrorClass error );
		private DelegateDuelShowTutorial	del_success;

		protected string requestPath = "api/duel/showTutorial";

		public duelShowTutorial(
			duelShowTutorialRequest req,
			DelegateDuelShowTutorial func,
			DelegateFailure failure,
			DelegateTimeOut time_out)
			: base(failure,time_out)
		{
			// The URL is used as GetJobParam returns it, since nothing is appended or formatted
			// here.
			param = GetJobParam ;
			param.method_ = MethodType.GET ;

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

			duelShowTutorialRespons res = ParseResponse<duelShowTutorialRespons>(json);
			res.update();

			del_success( res , this.error );
		}

		public override ApiStructBase GetResponse()
		{
			return ParseResponse<duelShowTutorialRespons>(json);
		}
	}

	/// <summary>
	/// APIクラス
	/// </summary>
	public class duelShowTutorialAPI : AppAPIRequest<duelShowTutorialRespons>
	{

		public duelShowTutorialAPI()
		{

		}

		public void Request()
		{
			Request<duelShowTutorial>( new duelShowTutorial( new duelShowTutorialRequest() , Success , Failure , TimeOut ) );
		}
	}
}
