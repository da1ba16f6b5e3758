/*
 * Fetches the data for the home screen in one GET. titleHomeAPI.Request builds a titleHome job
 * with an empty titleHomeRequest and its Success, Failure and TimeOut handlers. The job calls
 * api/title/home, parses the reply into titleHomeRespons and runs update() on it before the
 * success delegate. The response bundles player data, login bonuses, events, partner, owned
 * characters, feeds, greetings, messages, URLs, popups, limited shop items and several int flags,
 * with nested classes for each entry shape. LoginBonusData.scale starts as the float literal 1.3f
 * widened to double, about 1.2999999523, not exactly 1.3.
 */
using UnityEngine;
using WebClient.Struct;

namespace WebClient.API
{
//==============================================================================
/**
* ホーム情報取得リクエスト構造体
*/
//==============================================================================
	public class titleHomeRequest
	{
		/// <summary>
		/// Carries no fields because the home path has no placeholder to fill.
		/// </summary>
		public titleHomeRequest()
		{
		}
	}



//==============================================================================
/**
* ホーム情報取得レスポンス構造体
*/
//==============================================================================
	public class titleHomeRespons : WebClient.Struct.ApiStructBase
	{
		//プレイヤーデータ
		public UserParameter.UserData userData = null;
		//ログインボーナス情報
		public Loginbonus loginBonus = null;
		//イベント情報
		public System.Collections.Generic.List< EventData > eventData;
		//フレンドのパートナー情報
		public Partner partner = null;
		//ユーザーのキャラ所持情報
		public System.Collections.Generic.List< UserChara > userChara;
		//ほやほやフィード
		public System.Collections.Generic.List<NewsFeed> newsfeed;
		//あいさつ
		public System.Collections.Generic.List<Greeting> greeting;
		//イベントメッセージ情報
		public System.Collections.Generic.List<HomeEventMessage> homeMessage;
		// URL集
		public Url url;
		// ポップアップメッセージ
		public System.Collections.Generic.List< PopupData > popupData;
		// ショップ期間限定アイテム情報
		public System.Collections.Generic.List<ShopLimitedItemData> shopLimitedItem;
		//フレンド数
		public int friendNum;
		//最後に見たキャラ
		public int viewChara;
		//エピソード使用可能
		public int episodeData;
		//プレゼント BOXのニュースがあるかどうか1.ある  2.ない
		public int gift;
		// 初クエストクリアフラグ
		public int firstBadgeFlg;
		// 初回クエストフラグ
		public int firstQuestFlg;
		//サーバーの現在時刻
		public string serverDatetime;
		//背景
		public string backGround;

		//ログインデータ構造体
		public class Loginbonus
		{
			// 前回ログインボーナス
			public System.Collections.Generic.List< LoginBonusDatas > loginBonusData;

			// 抽選する日付（前回ログイン）の構造体
			public class LoginBonusDatas
			{
				// 前回ログインボーナス取得日数
				public int count;
				// 前回のログインボーナスで貰えるアイテム
				public System.Collections.Generic.List< LoginBonusData > data;
				// 前回ログインボーナスが終了する時間
				public string endTime;
				// 前回ログインボーナスのID
				public int id;
				// 前回ログインボーナスの名前
				public string name;
				// 前回ログインボーナスが開始した時間
				public string startTime;
				// ボーナスの種類
				public int type;
				/// <summary>
				/// There is no initializer, so this reads 0 unless parsing sets it.
				/// </summary>
				public int nextRewardId;
			}

			// 前回ログインボーナスのアイテム
			public class LoginBonusData
			{
				// ログインボーナスの日数
				public int day;
				// ピックアップアイテムかどうか
				public int pickUp;
				// ログインボーナスの報酬ID
				public int rewardId;
				// ログインボーナスアイテム配置の横座標
				public double posX;
				// ログインボーナスアイテム配置の縦座標
				public double posY;
				// ログインボーナスアイテムのスクリプトファイル
				public string scriptFile;
				// アイテムの大きさ倍率
				public double scale = 1.3f;
			}
		}

		// ユーザーのキャラ所持情報構造体
		public class UserChara
		{
			// キャラクターCD
			public int characterId;
			// コスチュームCD
			public int costumeId;
			// 武器CD
			public int weaponId;
		}

		// イベント情報構造体
		public class EventData
		{
			// イベントID
			public int eventId;
			// イベントの種類
			public int eventType;
			// 表示フラグ
			public int viewFlag;
			// イベント詳細情報CD
			public int informationId;
			// イベント情報の種類
			public int infoType;
			// イベント終了時間
			public int endTime;
			// イベントedメッセージ
			public int messageId;
			// イベントバナー画像
			public string banner;
			// スクリプトファイル名
			public string scriptName;
		}

		// パートナー情報構造体
		public class Partner
		{
			// キャラクターCD
			public int characterId;
			// 武器CD
			public int weaponId;
			// コスチュームCD
			public int costumeId;
			// レベル
			public int level;
			// 武器レベル
			public int weaponLevel;
			// コスレベル
			public int costumeLevel;
		}

		// ほやほやフィード構造体
		public class NewsFeed
		{
			// ほやほやフィードCD
			public int newsfeedId;
			// 更新内容
			public string body;
		}

		// あいさつ 構造体
		public class Greeting
		{
			/// <summary>
			/// This is a string here, while characterId is an int in UserChara and Partner, so
			/// comparing across them needs a conversion.
			/// </summary>
			public string characterId;
		}

		//イベントメッセージ情報 構造体
		public class HomeEventMessage
		{
			// 紐付く各イベントのバリエーションID
			public string eventName;
			// 衣装CD
			public int costumeId;
		}

		//URL集 構造体
		public class Url
		{
			// お問い合わせ
			public string contact;
		}

		//ポップアップメッセージ
		public class PopupData
		{
			// ポップアップメッセージ
			public int popupId;
			// ポップアップメッセージのスクリプト
			public string message;
		}

		//ショップ期間限定アイテム情報 構造体
		public class ShopLimitedItemData
		{
			// ショップのCD
			public int shopId;
			// イベントメッセージトークスクリプトCD
			public int messageId;
			// 制限時間
			public int limitTime;
		}

	}

//==============================================================================
/**
* ホーム情報取得APIリクエスト用クラス
*/
//==============================================================================
	public class titleHome : ApiRequestBase
	{
		// デリゲート型宣言
		public delegate void DelegateTitleHome(titleHomeRespons res, ErrorClass error);

		// デリゲート型宣言で宣言した型を元にデリゲート型の変数を宣言
		private DelegateTitleHome del_success = null;

		/// リクエストパス
		protected string requestPath = "api/title/home";

		/// コンストラクタ
		public titleHome(titleHomeRequest req, DelegateTitleHome func, DelegateFailure failure, DelegateTimeOut time_out) : base(failure, time_out)
		{
			this.param = GetJobParam;
			// This is the same field as this.param.method_; only the this is omitted.
			param.method_ = MethodType.GET;

			// func is stored as given and invoked later without a null check.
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
			// base.Success runs first, so whatever it leaves in this.json and this.error is what
			// gets parsed and reported.
			titleHomeRespons response = this.ParseResponse<titleHomeRespons>(this.json);
			// update() is applied before the delegate, so callbacks see the updated object.
			response.update();
			// this.error is passed on the success path too, so callbacks should look at it as well
			// as at the response.
			this.del_success(response, this.error);
		}
		
		/// レスポンスを取得
		public override ApiStructBase GetResponse ()
		{
			// Parses this.json into a new object on each call and does not run update() on it.
			return this.ParseResponse<titleHomeRespons>(this.json);
		}
	}

	/// <summary>
	/// The type argument titleHomeRespons is the same response type that the job's success delegate
	/// carries.
	/// </summary>
	public class titleHomeAPI : AppAPIRequest<titleHomeRespons>
	{
		public titleHomeAPI()
		{
		}

		/// <summary>
		/// Each call constructs a fresh titleHome job and request object; none is reused between
		/// calls.
		/// </summary>
		public void Request ()
		{
			//サーバーにリクエストを送る
			base.Request<titleHome>(
				new titleHome(
					new titleHomeRequest(), 
					new titleHome.DelegateTitleHome( Success ), 
					new DelegateFailure( Failure ), 
					new DelegateTimeOut( TimeOut )
				)
			);
		}
	}
}
