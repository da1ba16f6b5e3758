/*
 * Requests event rewards by id with a GET. eventRewardsAPI.Request wraps the id in an
 * eventRewardsRequest, builds an eventRewards job wired to its own Success, Failure and TimeOut
 * handlers, and passes it to the inherited Request<T>. On success the job parses the body and
 * hands the result, with the inherited error, to the stored DelegateRewards.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
/// <summary>
/// イベント報酬
/// </summary>
public class eventRewards : ApiRequestBase
{
	/// <summary>
	/// 成功した際のハンドラ
	/// </summary>
	private DelegateRewards del_success;

	/// <summary>
	/// リクエスト用URIパス
	/// </summary>
	protected string requestPath = "api/event/reward/{0}";

    public eventRewards( eventRewardsRequest req , DelegateRewards func, DelegateFailure failure , DelegateTimeOut time_out) : base(failure , time_out){
        param = GetJobParam;
        param.method_ = MethodType.GET;

        // string.Format fills the {0} slot of param.url_; when url_ carries requestPath, event id
        // 7 gives api/event/reward/7.
        param.url_ = string.Format (param.url_, req.event_id);

        //- 成功時にコールされる
        del_success = func;
    }

	/// <summary>
	/// リクエスト用URIパス
	/// </summary>
	public override string Path{
		get{ return requestPath; }
	}

	/// <summary>
	/// 成功時のハンドラ
	/// </summary>
	public override void Success( WWW www_ ){
		base.Success(www_);

		//- レスポンス
		eventRewardsRespons res = new eventRewardsRespons();
		// The body is parsed as RankingDatas into a new wrapper's response field, while
		// GetResponse parses the same json as eventRewardsRespons.
		res.response = ParseResponse<RankingDatas>(json);
		res.update();

		//- 成功時にコールされる
		del_success( res , error );
	}

	/// <summary>
	/// レスポンスの取得
	/// </summary>
	public override ApiStructBase GetResponse(){
		return ParseResponse<eventRewardsRespons>(json);
	}

    /// <summary>
    /// 更新用デリゲート
    /// </summary>
    public delegate void DelegateRewards( eventRewardsRespons res , ErrorClass error );
}


/// <summary>
/// API リクエスト
/// </summary>
public class eventRewardsAPI : AppAPIRequest<eventRewardsRespons>{ 

	public void Request( int id ){
		Request<eventRewards> (new eventRewards (new eventRewardsRequest (id), Success, Failure , TimeOut));
	}
	
}
}
