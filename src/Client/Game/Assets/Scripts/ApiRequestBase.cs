/*
 * Defines the client side of several game-server endpoints, each built from the same parts. A
 * Request class holds the call's arguments. A job class derived from ApiRequestBase takes its
 * parameters from GetJobParam, sets the HTTP method, and formats the arguments into param.url_ or
 * into a JSON POST body. On Success the job parses json into its response class, calls update()
 * and hands the result, together with this.error, to the stored delegate. An API class derived
 * from AppAPIRequest builds the Request and the job in one call and passes its own Success,
 * Failure and TimeOut as the job's callbacks, so callers only supply arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using Battle;
using LitJson;
namespace WebClient.API{
//----- EventShopBirthday START -----
public class ShopBirthdayRequest {
	/// <summary>
	/// The date parts are sent as three separate URL segments.
	/// </summary>
	public int year;
	public int month;
	public int day;

	public ShopBirthdayRequest(int b_year, int b_month, int b_day)
	{
		year = b_year;
		month = b_month;
		day = b_day;
	}
}
public class ShopBirthdayRespons : WebClient.Struct.ApiStructBase{
	public String serverTime;
}
/// <summary>
/// GET job that registers a birthday; requestPath's three placeholders take year, month and day.
/// </summary>
public class ShopBirthday : ApiRequestBase {
	public delegate void DelegateShopBirthday(ShopBirthdayRespons res, ErrorClass error);
	
	protected string requestPath = "api/shop/registBirthday/{0}/{1}/{2}";

	DelegateShopBirthday del_success;
	
	public ShopBirthday(ShopBirthdayRequest req ,DelegateShopBirthday func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
	{
		// The job parameters have to be fetched before the method and URL are set on them.
		param = GetJobParam;
		param.method_ = MethodType.GET;
		// Values fill {0}, {1} and {2} in this order: ShopBirthdayRequest(2000, 4, 1) gives 2000,
		// 4 and 1 for year, month and day.
		param.url_ = string.Format(param.url_ , req.year, req.month, req.day);
		del_success = func;
	}

	public override string Path {
		get {
			return requestPath;
		}
	}

	/// <summary>
	/// base.Success runs first and json is parsed after it. The delegate also receives this.error,
	/// which it has to check itself.
	/// </summary>
	public override void Success(WWW www_) {
		base.Success(www_);
		ShopBirthdayRespons res = ParseResponse<ShopBirthdayRespons>(json);
		res.update();
		del_success(res, this.error);
	}

	/// <summary>
	/// Parses json again on each call and returns a new object, separate from the one given to
	/// del_success.
	/// </summary>
	public override WebClient.Struct.ApiStructBase GetResponse(){
		return ParseResponse<ShopBirthdayRespons>(json);
	}
}

public class ShopBirthdayAPI : WebClient.AppAPIRequest<ShopBirthdayRespons> {
	//リクエストを送る
	public void Request(int year, int month, int day) {
		// The job is created and queued in one step, and the wrapper's own handlers become its
		// callbacks.
		this.Request<ShopBirthday>(new ShopBirthday(new ShopBirthdayRequest(year, month, day), this.Success, this.Failure, this.TimeOut));
	}
}
//----- EventShopBirthday END -----

//----- badgeDel START -----
public class badgeDelRequest {
	/// <summary>
	/// Character and target IDs become the two segments of the delete path, in this order.
	/// </summary>
	public int characterId;
	public int targetId;

	public badgeDelRequest(int in_characterId, int in_targetId)
	{
		characterId = in_characterId;
		targetId = in_targetId;
	}
}
public class badgeDelRespons : WebClient.Struct.ApiStructBase{
	public int result;
}
/// <summary>
/// GET job that deletes a badge; {0} is characterId and {1} is targetId.
/// </summary>
public class badgeDel : ApiRequestBase {
	public delegate void DelegateBadgeDel(badgeDelRespons res, ErrorClass error);
	
	protected string requestPath = "api/badge/delete/{0}/{1}";

	DelegateBadgeDel del_success;
	
	public badgeDel(badgeDelRequest req ,DelegateBadgeDel func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
	{
		param = GetJobParam;
		param.method_ = MethodType.GET;
		param.url_ = string.Format(param.url_ , req.characterId, req.targetId);
		del_success = func;
	}

	public override string Path {
		get {
			return requestPath;
		}
	}

	public override void Success(WWW www_) {
		base.Success(www_);
		badgeDelRespons res = ParseResponse<badgeDelRespons>(json);
		res.update();
		del_success(res, this.error);
	}

	public override WebClient.Struct.ApiStructBase GetResponse(){
		return ParseResponse<badgeDelRespons>(json);
	}
}

public class badgeDelAPI : WebClient.AppAPIRequest<badgeDelRespons> {
	//リクエストを送る
	public void Request(int in_characterId, int in_targetId) {
		this.Request<badgeDel>(new badgeDel(new badgeDelRequest(in_characterId, in_targetId), this.Success, this.Failure, this.TimeOut));
	}
}
//----- badgeDel END -----
//----- badgeList START -----
public class badgeListRequest {
	/// <summary>
	/// The only segment of the list path.
	/// </summary>
	public int characterId;

	public badgeListRequest(int in_characterId)
	{
		characterId = in_characterId;
	}
}
public class badgeListRespons : WebClient.Struct.ApiStructBase{
	/// <summary>
	/// One entry of baseBadgeInfo; the Flg fields are ints, as they are read from the JSON.
	/// </summary>
	public class BaseBadgeInfo {
		public int	gameUserBaseBadgeId;
		public int	masterBadgeId;
		public int	count;
		public int	rare;
		public int	characterSchoolId;
		public int	pointLimit;
		public int	struggleFlg;
		public int	enduranceFlg;
		public int	pranaFlg;
		public int	limitedFlg;
	}
	/// <summary>
	/// Per-character values returned alongside the badge list.
	/// </summary>
	public int reinforcePoint;
	public int skillOne;
	public int skillTwo;
	public int skillThree;
	public List<BaseBadgeInfo> baseBadgeInfo;
}
public class badgeList : ApiRequestBase {
	public delegate void DelegateBadgeList(badgeListRespons res, ErrorClass error);
	
	protected string requestPath = "api/badge/list/{0}";

	DelegateBadgeList del_success;
	
	public badgeList(badgeListRequest req ,DelegateBadgeList func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
	{
		param = GetJobParam;
		param.method_ = MethodType.GET;
		param.url_ = string.Format(param.url_ , req.characterId);
		del_success = func;
	}

	public override string Path {
		get {
			return requestPath;
		}
	}

	public override void Success(WWW www_) {
		base.Success(www_);
		badgeListRespons res = ParseResponse<badgeListRespons>(json);
		res.update();
		del_success(res, this.error);
	}

	public override WebClient.Struct.ApiStructBase GetResponse(){
		return ParseResponse<badgeListRespons>(json);
	}
}

public class badgeListAPI : WebClient.AppAPIRequest<badgeListRespons> {
	//リクエストを送る
	public void Request(int in_characterId) {
		this.Request<badgeList>(new badgeList(new badgeListRequest(in_characterId), this.Success, this.Failure, this.TimeOut));
	}
}
//----- badgeList END -----
//----- badgeSuccess START -----
public class badgeSuccessRequest {
	/// <summary>
	/// Five values sent as path segments, in field order.
	/// </summary>
	public int characterId;
	public int targetId;
	public int baseBadgeId;
	public int reinforcePoint;
	public int paramType;

	public badgeSuccessRequest(int in_characterId, int in_targetId, int in_baseBadgeId, int in_reinforcePoint, int in_paramType)
	{
		characterId = in_characterId;
		targetId = in_targetId;
		baseBadgeId = in_baseBadgeId;
		reinforcePoint = in_reinforcePoint;
		paramType = in_paramType;
	}
}
public class badgeSuccessRespons : WebClient.Struct.ApiStructBase{
	public int successResult;
	public int skillId;
	public int reinforcePoint;
	public int reinforcePointAfter;
	public int count;
	public int countAfter;
}
public class badgeSuccess : ApiRequestBase {
	public delegate void DelegateBadgeSuccess(badgeSuccessRespons res, ErrorClass error);
	
	/// <summary>
	/// Placeholders {0} to {4} take characterId, targetId, baseBadgeId, reinforcePoint and
	/// paramType. For example, (1, 2, 3, 10, 0) produces segments 1/2/3/10/0, so swapped
	/// constructor arguments change the path without any error.
	/// </summary>
	protected string requestPath = "api/badge/success/{0}/{1}/{2}/{3}/{4}";

	DelegateBadgeSuccess del_success;
	
	public badgeSuccess(badgeSuccessRequest req ,DelegateBadgeSuccess func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
	{
		param = GetJobParam;
		param.method_ = MethodType.GET;
		param.url_ = string.Format(param.url_ , req.characterId, req.targetId, req.baseBadgeId, req.reinforcePoint, req.paramType);
		del_success = func;
	}

	public override string Path {
		get {
			return requestPath;
		}
	}

	public override void Success(WWW www_) {
		base.Success(www_);
		badgeSuccessRespons res = ParseResponse<badgeSuccessRespons>(json);
		res.update();
		del_success(res, this.error);
	}

	public override WebClient.Struct.ApiStructBase GetResponse(){
		return ParseResponse<badgeSuccessRespons>(json);
	}
}

public class badgeSuccessAPI : WebClient.AppAPIRequest<badgeSuccessRespons> {
	//リクエストを送る
	public void Request(int in_characterId, int in_targetId, int in_baseBadgeId, int in_reinforcePoint, int in_paramType) {
		this.Request<badgeSuccess>(new badgeSuccess(new badgeSuccessRequest(in_characterId, in_targetId, in_baseBadgeId, in_reinforcePoint, in_paramType), this.Success, this.Failure, this.TimeOut));
	}
}
//----- badgeSuccess END -----
//----- badgeSuccess2 START -----
public class badgeSuccess2Request {
	/// <summary>
	/// Sent whole as the POST body after serialization with LitJson's JsonMapper.
	/// </summary>
	public WebClient.Struct.SkillCreate skillCreate;

	public badgeSuccess2Request(WebClient.Struct.SkillCreate in_skillCreate)
	{
		skillCreate = in_skillCreate;
	}
}
public class badgeSuccess2Respons : WebClient.Struct.ApiStructBase{
	public int successResult;
	public int skillId;
}
public class badgeSuccess2 : ApiRequestBase {
	public delegate void DelegateBadgeSuccess2(badgeSuccess2Respons res, ErrorClass error);
	
	/// <summary>
	/// Has no placeholders, because the data travels in the body rather than the path.
	/// </summary>
	protected string requestPath = "api/badge/success2/";

	DelegateBadgeSuccess2 del_success;
	
	public badgeSuccess2(badgeSuccess2Request req ,DelegateBadgeSuccess2 func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
	{
		param = GetJobParam;
		// POST with the JSON of skillCreate as its body; the same JSON is logged first.
		param.method_ = MethodType.POST;
		Debug.Log(JsonMapper.ToJson(req.skillCreate));
		param.setPostParam(JsonMapper.ToJson(req.skillCreate));
		del_success = func;
	}

	public override string Path {
		get {
			return requestPath;
		}
	}

	public override void Success(WWW www_) {
		base.Success(www_);
		badgeSuccess2Respons res = ParseResponse<badgeSuccess2Respons>(json);
		res.update();
		del_success(res, this.error);
	}

	public override WebClient.Struct.ApiStructBase GetResponse(){
		return ParseResponse<badgeSuccess2Respons>(json);
	}
}

public class badgeSuccess2API : WebClient.AppAPIRequest<badgeSuccess2Respons> {
	//リクエストを送る
	public void Request(WebClient.Struct.SkillCreate in_skillCreate) {
		this.Request<badgeSuccess2>(new badgeSuccess2(new badgeSuccess2Request(in_skillCreate), this.Success, this.Failure, this.TimeOut));
	}
}
//----- badgeSuccess2 END -----

//----- battleCancel START -----
public class battleCancelRequest
{
    /// <summary>
    /// battle_id can only be set through this constructor.
    /// </summary>
    public battleCancelRequest(int battle_id){
        this.battle_id = battle_id;
    }
    public int battle_id {
        get;
        private set;
    }
}


/// <summary>
/// バトルキャンセル
/// </summary>
public class battleCancelRespons : WebClient.Struct.ApiStructBase
{
}
public class battleCancel : ApiRequestBase {
	public delegate void DelegateBattleCancel(battleCancelRespons res, ErrorClass error);
	
	/// <summary>
	/// {0} is the battle ID.
	/// </summary>
	protected string requestPath = "api/battles/cancel/{0}";

	DelegateBattleCancel del_success;
	
	public battleCancel(battleCancelRequest req ,DelegateBattleCancel func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
	{
		param = GetJobParam;
		param.method_ = MethodType.GET;
		param.url_ = string.Format(param.url_ , req.battle_id);

		del_success = func;
	}

	public override string Path {
		get {
			return requestPath;
		}
	}

	public override void Success(WWW www_) {
		base.Success(www_);
        // Builds an empty response instead of parsing json, since battleCancelRespons declares no
        // fields; GetResponse still parses json.
        battleCancelRespons res = new battleCancelRespons();

        res.update();
		del_success(res, this.error);
	}

	public override WebClient.Struct.ApiStructBase GetResponse(){
		return ParseResponse<battleCancelRespons>(json);
	}
}

public class battleCancelAPI : WebClient.AppAPIRequest<battleCancelRespons> {
	//リクエストを送る
	public void Request(int battle_id) {
		this.Request<battleCancel>(new battleCancel(new battleCancelRequest(battle_id), this.Success, this.Failure, this.TimeOut));
	}
}
//----- battleCancel END -----

//----- battleDuel START -----
public class battleDuelRequest {
	/// <summary>
	/// Both values are strings used as path segments {0} and {1}.
	/// </summary>
	public string targetUserId = string.Empty;
	public string partyNomber = string.Empty;
	
    public battleDuelRequest( string in_targetUserId , string in_partyNomber )
	{
		targetUserId = in_targetUserId;
		partyNomber = in_partyNomber;
	}
}
public class battleDuelResponse : WebClient.Struct.ApiStructBase
{
	/// <summary>
	/// Battle data parsed from the whole response body.
	/// </summary>
	public ServerResponse serverResponse;
}
public class battleDuel : ApiRequestBase {
    public delegate void DelegateBattleDuel(battleDuelResponse res, ErrorClass error);
	
	protected string requestPath = "api/battles/duel/{0}/{1}";

	DelegateBattleDuel del_success;
	
	public battleDuel(battleDuelRequest req ,DelegateBattleDuel func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
	{
		param = GetJobParam;
		param.method_ = MethodType.GET;
        param.url_ = string.Format(param.url_ , req.targetUserId, req.partyNomber);
		del_success = func;
	}

	public override string Path {
		get {
			return requestPath;
		}
	}

	public override void Success(WWW www_) {
		base.Success(www_);
        battleDuelResponse res = new battleDuelResponse();
		// The full json is read as Battle.ServerResponse through JsonImporter, not through
		// ParseResponse, and stored on an otherwise empty wrapper.
		res.serverResponse = JsonImporter.ToObject<Battle.ServerResponse>(json);
		res.update();
		del_success(res, this.error);
	}

	public override WebClient.Struct.ApiStructBase GetResponse(){
		return ParseResponse<battleDuelResponse>(json);
	}
}

public class battleDuelAPI : WebClient.AppAPIRequest<battleDuelResponse> {
	//リクエストを送る
	public void Request(string targetUserId, string partyNomber) {
        this.Request<battleDuel>(new battleDuel(new battleDuelRequest(targetUserId, partyNomber), this.Success, this.Failure, this.TimeOut));
	}
}
//----- battleDuel END -----
//----- battleEventDuel START -----
public class battleEventDuelRequest {
	public const int kRaidBossAttackTypeNormal	= 0;	//通常通信
	public const int kRaidBossAttackTypeFull	= 1;	//フルパワー
	public const int kRaidBossAttackTypeSuper	= 2;	//スーパーフルパワー

	public string eventId = string.Empty;
	public string targetUserId = string.Empty;
	public string partyNomber = string.Empty;
	
    public battleEventDuelRequest( string in_eventId, string in_targetUserId , string in_partyNomber )
	{
		eventId = in_eventId;
		targetUserId = in_targetUserId;
		partyNomber = in_partyNomber;
	}

	//通信タイプ指定付き
	public battleEventDuelRequest( string in_eventId, string in_targetUserId , string in_partyNomber, string in_type  )
	{
		eventId = in_eventId;
		partyNomber = in_partyNomber;
		// The type is joined to targetUserId with a slash, so it fills {1} as two segments. For
		// example, target u1 and type 2 give u1/2, and the path ends in eventId/u1/2/partyNomber.
		targetUserId = in_targetUserId + "/" + in_type;	//通信タイプを"/"で連結する
	}
}
public class battleEventDuelResponse : WebClient.Struct.ApiStructBase
{	
	public ServerResponse serverResponse;
}
public class battleEventDuel : ApiRequestBase {
    public delegate void DelegateBattleDuel(battleEventDuelResponse res, ErrorClass error);
	
	/// <summary>
	/// {0} is eventId, {1} is targetUserId (with the type appended when given), and {2} is
	/// partyNomber.
	/// </summary>
	protected string requestPath = "api/battles/eventDuel/{0}/{1}/{2}";

	DelegateBattleDuel del_success;
	
	public battleEventDuel( battleEventDuelRequest req ,DelegateBattleDuel func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
	{
		param = GetJobParam;
		param.method_ = MethodType.GET;
        param.url_ = string.Format(param.url_ , req.eventId, req.targetUserId, req.partyNomber);
		del_success = func;
	}

	public override string Path {
		get {
			return requestPath;
		}
	}

	public override void Success(WWW www_) {
		base.Success(www_);
        battleEventDuelResponse res = new battleEventDuelResponse();
		// Parsed the same way as in battleDuel: the whole body becomes a Battle.ServerResponse.
		res.serverResponse = JsonImporter.ToObject<Battle.ServerResponse>(json);
		res.update();
		del_success(res, this.error);
	}

	public override WebClient.Struct.ApiStructBase GetResponse(){
		return ParseResponse<battleEventDuelResponse>(json);
	}
}

public class battleEventDuelAPI : WebClient.AppAPIRequest<battleEventDuelResponse> {
	//リクエストを送る
	public void Request(string eventId, string targetUserId, string partyNomber) {
        this.Request<battleEventDuel>(new battleEventDuel(new battleEventDuelRequest(eventId, targetUserId, partyNomber), this.Success, this.Failure, this.TimeOut));
	}
	//リクエストを送る
	//通信タイプ指定あり
	public void Request(string eventId, string targetUserId, string partyNomber, string type) {
        // This overload uses the four-argument request constructor, which appends type to
        // targetUserId.
        this.Request<battleEventDuel>(new battleEventDuel(new battleEventDuelRequest(eventId, targetUserId, partyNomber, type), this.Success, this.Failure, this.TimeOut));
	}
}
//----- battleEventDuel END -----
//----- battleQuest START -----
public class battleQuestlRequest {
	/// <summary>
	/// Target and party number for a quest battle, both held as strings.
	/// </summary>
	public string targetUserId = string.Empty;
	public string partyNo = string.Empty;

    public battleQuestlRequest( string in_targetUserId , string in_partyNo )
	{
		targetUserId = in_targetUserId;
		partyNo = in_partyNo;
	}
}
public class battleQuestResponse : WebClient.Struct.ApiStructBase
{	
	/// <summary>
	/// Battle data in the same shape as the duel responses.
	/// </summary>
	public ServerResponse serverResponse;
}
//----- battleQuest END -----

}
