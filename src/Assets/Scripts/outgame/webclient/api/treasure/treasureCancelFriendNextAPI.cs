/*
 * Sends the cancel-friend-next call for a quest position. treasureCancelFriendNextAPI.Request
 * packs type, stage, map and area ids into a treasureQuestNextRequest from the quest-next file.
 * The treasureCancelFriendNext job formats them in that order into
 * api/quests/cancelFriendNext/{0}/{1}/{2}/{3} and issues a GET. It delivers a parsed
 * questNextRespons to the success delegate.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
	public class treasureCancelFriendNext : ApiRequestBase
	{
		// デリゲート型宣言
		public delegate void DelegateQuestNext(questNextRespons res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateQuestNext quest_success = null;

		/// リクエストパス
		protected string requestPath = "api/quests/cancelFriendNext/{0}/{1}/{2}/{3}";

		// コンストラクタ
		public treasureCancelFriendNext(treasureQuestNextRequest req, DelegateQuestNext func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			this.param.method_ = MethodType.GET;
			// The argument order must follow the placeholders: type 1, stage 10, map 2 and area 3
			// give api/quests/cancelFriendNext/1/10/2/3.
			this.param.url_ = string.Format(this.param.url_, req.type, req.stageId, req.mapId, req.areaId);

			this.quest_success = func;
		}

		/// パスのプロパティ
		public override string Path {
			get { return this.requestPath; }
		}

		/// 通信成功時
		public override void Success (WWW www_)
		{
			base.Success(www_);
			questNextRespons response = this.ParseResponse<questNextRespons>(this.json);
			response.update();
			// Uses the same response type as treasureQuestNext, so both can share callback code.
			this.quest_success(response, this.error);
		}

		/// 通信失敗時
		public override void Failure (WWW www_)
		{
			// Adds nothing to the base handler and only forwards to base.Failure.
			base.Failure(www_);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			return this.ParseResponse<questNextRespons>(this.json);
		}
	}

	public class treasureCancelFriendNextAPI : AppAPIRequest<questNextRespons>
	{
		public treasureCancelFriendNextAPI()
		{
		}

		public void Request (int type, int stage_id, int map_id, int area_id)
		{
			//サーバーにリクエストを送る
			base.Request<treasureCancelFriendNext>(new treasureCancelFriendNext(new  treasureQuestNextRequest(type, stage_id, map_id, area_id), new treasureCancelFriendNext.DelegateQuestNext( Success ), new DelegateFailure( Failure ), new DelegateTimeOut( TimeOut )));
		}
	}
}
