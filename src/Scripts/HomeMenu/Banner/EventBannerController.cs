/*
 * Builds the home-menu banner list, limits its scrolling and drives the up/down arrow indicators,
 * then sends the player to another scene when a banner is tapped. A tap goes through
 * _pushBannerItem: a banner with viewFlag 0 is first reported to the server, and _checkTransition
 * runs once that call succeeds. _checkTransition picks a scene from the banner type. Event and
 * festa banners go through _jumpEvent, which can queue tutorial pages or an adventure script and
 * record event-message ids. Those ids are sent to the server one at a time before _nextScene runs.
 * banner_data_, scene_param_ and the message list carry state between these asynchronous steps,
 * and input stays disabled from the tap onward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebClient.API;

// イベント・ガチャ・期間限定クエスト・ショップなどのバナー挙動を管理
namespace HomeMenu
{
	public class EventBannerController : BannerControllerBase<titleHomeBannerResponse.BannerData>
	{
		[SerializeField] private EventBannerListControl banner_list_control_ = null;
		[SerializeField] private BannerScrollArrowButton top_tween_ = null;
		[SerializeField] private BannerScrollArrowButton bottom_tween_ = null;
		[SerializeField] private HomeMenuStateControl home_menu_state_ = null;

		/// <summary>
		/// The banner tapped most recently; _checkTransition and _jumpEvent read it after the
		/// server reply, so it must be set before either runs.
		/// </summary>
		private titleHomeBannerResponse.BannerData banner_data_;
		/// <summary>
		/// Target scene and parameter that _jumpEvent fills and _nextScene uses, possibly only
		/// after every event-message request has finished.
		/// </summary>
		private SceneParameter scene_param_;
		/// <summary>
		/// Kept so that the retry after a failed show-banner request resends the same banner id.
		/// </summary>
		private int connection_id_;
		/// <summary>
		/// Lower limit for the scroll view's local y, taken from the position right after the reset
		/// in createBannerList.
		/// </summary>
		private float top_val_;
		/// <summary>
		/// Upper limit for the scroll view's local y; see createBannerList for how it is derived.
		/// </summary>
		private float bottom_val_;
		/// <summary>
		/// False when the scroll view is disabled; Update then skips all arrow handling.
		/// </summary>
		private bool is_move_allow_;
		// EventBanner用（）
		private List<int> event_message_id_list_;
		/// <summary>
		/// Index of the next id in event_message_id_list_ to send; it only advances on a successful
		/// reply.
		/// </summary>
		private int event_message_counter_;
		/// <summary>
		/// Ordered pairs of event type and scene; _jumpEvent takes the first pair whose type
		/// matches.
		/// </summary>
		private List<KeyValuePair<Definitions.EventType, SceneName>> event_scene_list_;

		/// <summary>
		/// The integer values are compared with banner_data_.type here and in EventBannerItem, so
		/// they must match the server's banner types.
		/// </summary>
		public enum JumpType : int
		{
			NONE = 0,
			GASHA = 1,
			EVENT = 2,
			LIMITED_QUEST = 3,
			FESTA = 4,
			SHOP = 5,
			INFORMATION = 6,
			MAIN_QUEST = 7,
			EXCHANGE = 8,
			DAILY_QUEST = 9,
		}

		/// <summary>
		/// An event type missing from this table makes _jumpEvent fall back to HomeMenu, which
		/// lands in its default case and gets a DuelFestaSettingParameter.
		/// </summary>
		public EventBannerController()
		{
			this.scene_param_ = new SceneParameter();
			this.event_message_id_list_ = new List<int>();
			// イベント存在する場合は、ここに記載しておく
			List<KeyValuePair<Definitions.EventType, SceneName>> event_scene_list_temp = new List<KeyValuePair<Definitions.EventType, SceneName>>();
			event_scene_list_temp.Add(new KeyValuePair<Definitions.EventType, SceneName>(Definitions.EventType.PHOENIX, SceneName.DuelFestaTop));
			event_scene_list_temp.Add(new KeyValuePair<Definitions.EventType, SceneName>(Definitions.EventType.GRIPS, SceneName.DuelFestaTop));
			event_scene_list_temp.Add(new KeyValuePair<Definitions.EventType, SceneName>(Definitions.EventType.TREASURE, SceneName.QuestSelect));
			event_scene_list_temp.Add(new KeyValuePair<Definitions.EventType, SceneName>(Definitions.EventType.RAID, SceneName.QuestSelect));
			event_scene_list_temp.Add(new KeyValuePair<Definitions.EventType, SceneName>(Definitions.EventType.TOWER, SceneName.QuestSelect));
			event_scene_list_temp.Add(new KeyValuePair<Definitions.EventType, SceneName>(Definitions.EventType.GVG, SceneName.DuelTop));
			event_scene_list_temp.Add(new KeyValuePair<Definitions.EventType, SceneName>(Definitions.EventType.NEW_TREASURE, SceneName.TreasureChest));
			event_scene_list_temp.Add(new KeyValuePair<Definitions.EventType, SceneName>(Definitions.EventType.TRAVEL, SceneName.Travel));
			event_scene_list_temp.Add(new KeyValuePair<Definitions.EventType, SceneName>(Definitions.EventType.GVG2, SceneName.GvG2));
			this.event_scene_list_ = event_scene_list_temp;
		}

		/// <summary>
		/// バナーリスト生成
		/// </summary>
		/// <param name="in_item_list"> リスト </param>
		public override void createBannerList(List<titleHomeBannerResponse.BannerData> in_item_list)
		{
			base.createBannerList(in_item_list);
			// Every item's tap calls _pushBannerItem with that item's own data.
			banner_list_control_.createItem(in_item_list, (_data) =>
			{
				this._pushBannerItem(_data);
			});
			// スクロールの初期化
			this.scroll_view_.ResetPosition();
			this.is_move_allow_ = true;
			// A disabled scroll view means all banners fit in view, so both arrows stay hidden and
			// Update stops managing them.
			if(!this.scroll_view_.enabled)
			{
				// バナー数が表示可能なサイズの場合はアンカーは表示しない
				this.top_tween_.setEnable(false);
				this.bottom_tween_.setEnable(false);
				this.is_move_allow_ = false;
			}

			this.top_val_ = this.scroll_view_.transform.localPosition.y;
			// 最下部は表示できるサイズの変数を引く
			this.bottom_val_ = this.banner_list_control_.getItemLengthY() - (this.scroll_view_.panel.height - this.scroll_view_.panel.clipSoftness.y);
		}

		// スクロール入力
		public void addScrollVal(float in_scroll_val)
		{
			// スクロール位置調整
			Vector3 _pos = this.scroll_view_.transform.localPosition;
			// A positive input raises y and scrolls toward bottom_val_.
			_pos.y += in_scroll_val;

			// Example: with limits 0 and 220, a y of 200 plus 50 gives 250, which is clamped to
			// 220. A y of -30 is clamped to 0.
			if(this.top_val_ > _pos.y)
			{
				_pos.y = this.top_val_;
			}
			else if(this.bottom_val_ < _pos.y)
			{
				_pos.y = this.bottom_val_;
			}

			Vector2 _offset = this.scroll_view_.panel.clipOffset;
			// The clip offset moves opposite to the transform, which keeps the clipped area fixed
			// on screen while the content moves.
			_offset.y = (_pos.y * -1f);
			this.scroll_view_.panel.clipOffset = _offset;

			this.scroll_view_.transform.localPosition = _pos;
		}

		// アイテムをpushした時
		private void _pushBannerItem(titleHomeBannerResponse.BannerData in_data)
		{
			// The tap is dropped without a sound, and input stays enabled.
			if(GameSystem.instance.common_popup_window.IsOpen)
			{
				// ポップアップを開いてる場合は入力を無視する
				return;
			}
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
			// Input is re-enabled only on a failure path or a rejected exchange. Otherwise it
			// stays off through the scene change.
			GameSystem.instance.input_service.isInputEnable = false;
			this.banner_data_ = in_data;

			// viewFlag 0 marks a banner not yet viewed, the same banners that get the new icon in
			// EventBannerItem.
			if(this.banner_data_.viewFlag == 0)
			{
				this._connectionShowBanner(this.banner_data_.homeBannerId);
			}
			else
			{
				this._checkTransition();
			}
		}

		// タイプ毎の遷移をする
		private void _checkTransition()
		{
			// NONE and unknown types match no case, so no scene call is made, but the exit state
			// below is still set.
			switch(this.banner_data_.type)
			{
				case (int)JumpType.GASHA:
					GameSystem.instance.scene_manager.NextScene(SceneName.Gacha2);
					break;
				case (int)JumpType.EVENT:
				case (int)JumpType.FESTA:
					// イベントデータからジャンプ
					this._jumpEvent(this._getEventData(this.banner_data_.paramId));
					break;
				case (int)JumpType.LIMITED_QUEST:
					int prefecture_id = 2; // 関東
					GameSystem.instance.scene_manager.NextScene(SceneName.QuestSelect, null, prefecture_id);
					break;
				case (int)JumpType.SHOP:
					GameSystem.instance.scene_manager.NextScene(SceneName.Shop);
					break;
				case (int)JumpType.INFORMATION:
					GameSystem.instance.scene_manager.NextScene(SceneName.Information, null, this.banner_data_.paramId);
					break;
				case (int)JumpType.MAIN_QUEST:
					GameSystem.instance.scene_manager.NextScene(SceneName.QuestSelect);
					break;
				case (int)JumpType.EXCHANGE:
					// Only the three listed event types open the exchange, with the event id
					// wrapped in Exchange.SceneParameter.
					MasterEventData exchange_master_event_data = this._getEventData(this.banner_data_.paramId);
					// イベント交換所だけ
					if(exchange_master_event_data.eventType == (int)Definitions.EventType.NEW_TREASURE ||
						exchange_master_event_data.eventType == (int)Definitions.EventType.TOWER ||
						exchange_master_event_data.eventType == (int)Definitions.EventType.FOWER_TOWER)
					{
						Exchange.SceneParameter sceneParam = new Exchange.SceneParameter(exchange_master_event_data.eventId);
						GameSystem.instance.scene_manager.NextScene(SceneName.Exchange, null, sceneParam);
					}
					else
					{
						// The early return skips the exit state, so the home menu stays active and
						// usable.
						GameSystem.instance.input_service.isInputEnable = true;
						return;
					}
					break;
				case (int)JumpType.DAILY_QUEST:
					int dauny_prefectureId = 2; // 関東
					GameSystem.instance.scene_manager.NextScene(SceneName.QuestSelect, null, dauny_prefectureId);
					break;
			}
			// This is reached for every handled type. For EVENT and FESTA it runs right after
			// _jumpEvent, which may only have started server requests.
			this.home_menu_state_.SetState<HomeMenuStateControl.HomeMenuExitState>();	// 終了
		}

		// マスターイベントの取得
		private MasterEventData _getEventData(int in_id)
		{
			return GameSystem.instance.master_data_service.masterEvents[in_id];
		}

		// マスターイベント用ジャンプ処理
		private void _jumpEvent(MasterEventData l_event_data)
		{
			// やることは、EventTypeからシーンを探して、そのシーンへ飛ぶだけ
			Definitions.EventType event_type = (Definitions.EventType)l_event_data.eventType;
			// The fallback value when no pair matches.
			SceneName char_next_scene = SceneName.HomeMenu;
			foreach(KeyValuePair<Definitions.EventType, SceneName> event_data in this.event_scene_list_)
			{
				if(event_type == event_data.Key)
				{
					char_next_scene = event_data.Value;
					break;
				}
			}

			// 各限定見極めてパーメーター生成
			object next_parameter = null;
			// Each scene expects a different parameter shape: Travel gets the raw event id,
			// QuestSelect gets the event type, and the others get wrapper objects.
			switch(char_next_scene)
			{
				// 限定系は、eventIdで遷移してくる
				case SceneName.Travel:
					next_parameter = l_event_data.eventId;
					break;
				case SceneName.GvG2:
					next_parameter = new GvG2SceneParameter(l_event_data.eventId);
					break;
				// 限定ぽくないが、常設じゃなくなってる
				case SceneName.QuestSelect2:
				case SceneName.QuestSelect:
					next_parameter = l_event_data.eventType;
					break;
				case SceneName.TreasureChest:
					next_parameter = new TreasureChest.SceneParameter(l_event_data.eventId);
					break;
				default:
					next_parameter = new DuelFestaSettingParameter(l_event_data.eventId, l_event_data.eventType);
					break;
			}


			// 遷移開始
			if(this.banner_data_.viewFlag == 0)
			{
				List<KeyValuePair<SceneName, object>> next_scene_list = new List<KeyValuePair<SceneName, object>>();
				if(this.banner_data_.tutorialTravel != null && this.banner_data_.tutorialTravel.Count > 0)
				{
					// ページめくりを挟む
					foreach(titleHomeBannerResponse.EventLoginData travel_data in this.banner_data_.tutorialTravel)
					{
						next_scene_list.Add(new KeyValuePair<SceneName, object>(SceneName.TutorialImageView, travel_data.script));
						// カウント書き戻し
						this.event_message_id_list_.Add(travel_data.eventMessageId);
					}
				}
				next_scene_list.Add(new KeyValuePair<SceneName, object>(char_next_scene, next_parameter));
				// 次のシーンシーケンス設定
				GameSystem.instance.scene_manager.SetOverrideSequence(next_scene_list);
				this.scene_param_.scene_name_ = SceneName.TutorialImageView;
			}
			// ローカルストレージとかバージョン違いの時初回メッセージを見る可能性あり
			else if(this.banner_data_.messageScript != null && this.banner_data_.messageScript.Count > 0)
			{
				// アドベンチャーパート
				Adventure.AdventureSystem.adventure_data = new Adventure.AdventureData();
				Adventure.AdventureSystem.adventure_data.script_name = this.banner_data_.messageScript[0].script;
				Adventure.AdventureSystem.adventure_data.next_scene_name = char_next_scene;
				this.event_message_id_list_.Add(this.banner_data_.messageScript[0].eventMessageId);
				this.scene_param_.scene_name_ = SceneName.Adventure;
				this.scene_param_.parameter_ = next_parameter;
			}
			else
			{
				this.scene_param_.scene_name_ = char_next_scene;
				this.scene_param_.parameter_ = next_parameter;
			}


			// 初回メッセージがリストに残ってる場合は先にメッセージシーン
			if(this.event_message_id_list_.Count > 0)
			{
				this._connectionShowEventMessage();
			}
			else
			{
				this._nextScene();
			}
		}

		private void Start()
		{
			// Both arrows start hidden with their animation running, and Update shows them
			// according to the scroll position.
			this.top_tween_.setEnable(false);
			this.bottom_tween_.setEnable(false);
			this.top_tween_.playArrow();
			this.bottom_tween_.playArrow();
		}

		private void Update()
		{
			// Arrows are not updated during the tutorial or when scrolling is not allowed.
			if(!this.is_move_allow_ || GameSystem.instance.user_parameter_.user_data_.isTutorial())
			{
				return;
			}

			if(this.scroll_view_.enabled)
			{
				// The top check comes first. At the top only the bottom arrow shows, at the bottom
				// only the top arrow shows, and in between both show.
				if(this.checkTop())
				{
					this.top_tween_.setEnable(false);
					this.top_tween_.release();
					this.bottom_tween_.setEnable(true);
				}
				else if(this.checkBottom())
				{
					this.top_tween_.setEnable(true);
					this.bottom_tween_.setEnable(false);
					this.bottom_tween_.release();
				}
				else
				{
					this.top_tween_.setEnable(true);
					this.bottom_tween_.setEnable(true);
				}
			}
		}

		// 上にいるかのチェック
		private bool checkTop()
		{
			// Flooring absorbs fractional positions. Example: a y of 0.7 with a top_val_ of 0
			// floors to 0 and counts as the top.
			if(Mathf.FloorToInt(this.scroll_view_.transform.localPosition.y) <= Mathf.FloorToInt(this.top_val_))
			{
				return true;
			}

			return false;
		}

		// 下にいるかのチェック
		private bool checkBottom()
		{
			// Example: with a bottom_val_ of 220, a y of 220.4 floors to 220 and counts as the
			// bottom.
			if(Mathf.FloorToInt(this.scroll_view_.transform.localPosition.y) >= Mathf.FloorToInt(this.bottom_val_))
			{
				return true;
			}

			return false;
		}

		// 押したバナーの通信
		private void _connectionShowBanner(int in_show_id)
		{
			this.connection_id_ = in_show_id;
			GameSystem.instance.input_service.isInputEnable = false;
			GameSystem.instance.loading_indicator.SetActive(true);
			 
			titleShowHomeBannerAPI api = new titleShowHomeBannerAPI();
			api.success_handler = new WebClient.APIRequest<titleShowHomeBannerResponse>.SuccessHandle(this._requestShowBannerSuccess);
			api.failure_handler = new WebClient.APIRequest<titleShowHomeBannerResponse>.FailureHandle(this._requestShowBannerFailure);
			// The reply arrives through one of the two handlers set above.
			api.Request(this.connection_id_);
		}

		private void _requestShowBannerSuccess(titleShowHomeBannerResponse in_response)
		{
			GameSystem.instance.loading_indicator.SetActive(false);
			// The response content is unused; success only lets the transition proceed.
			this._checkTransition();
		}

		private void _requestShowBannerFailure(WebClient.API.ErrorClass in_error)
		{
			// Input comes back while the error window is open. Its callback then retries, whatever
			// the popup result was.
			GameSystem.instance.input_service.isInputEnable = true;
			GameSystem.instance.loading_indicator.SetActive(false);
			// ユーザーデータがおかしい時は他のユーザーとかに書き換わったりしてるので、終了する
			GameSystem.instance.error_window.Open(in_error, false, true, (_res) =>
			{
				// リトライ
				this._errorShowBannerCallback(_res);
			});
		}

		// エラーポップアップが選択されたとき
		private void _errorShowBannerCallback(bool in_result)
		{
			// in_result is ignored, and the stored connection_id_ is sent again.
			GameSystem.instance.input_service.isInputEnable = false;
			this._connectionShowBanner(this.connection_id_);
		}

		// イベントメッセージ
		private void _connectionShowEventMessage()
		{
			GameSystem.instance.input_service.isInputEnable = false;
			GameSystem.instance.loading_indicator.SetActive(true);
			 
			titleShowEventMessageAPI api = new titleShowEventMessageAPI();
			api.success_handler = new WebClient.APIRequest<titleShowEventMessageResponse>.SuccessHandle(this._requestShowEventMessageSuccess);
			api.failure_handler = new WebClient.APIRequest<titleShowEventMessageResponse>.FailureHandle(this._requestShowEventMessageFailure);
			// Example with two ids: send ids[0]; on success the counter becomes 1, which is below
			// 2, so send ids[1]; on success the counter becomes 2 and _nextScene runs.
			api.Request(this.event_message_id_list_[this.event_message_counter_]);	// カウンター消化したIDを送る
		}

		private void _requestShowEventMessageSuccess(titleShowEventMessageResponse in_response)
		{
			GameSystem.instance.loading_indicator.SetActive(false);
			this.event_message_counter_ += 1;
			if(this.event_message_counter_ < this.event_message_id_list_.Count)
			{
				// まだカウント内にある場合は通信つづける
				this._connectionShowEventMessage();
			}
			else
			{
				this._nextScene();
			}
		}

		private void _requestShowEventMessageFailure(WebClient.API.ErrorClass in_error)
		{
			// The counter is not advanced, so the retry below resends the same id.
			GameSystem.instance.input_service.isInputEnable = true;
			GameSystem.instance.loading_indicator.SetActive(false);
			// ユーザーデータがおかしい時は他のユーザーとかに書き換わったりしてるので、終了する
			GameSystem.instance.error_window.Open(in_error, false, true, (_res) =>
			{
				// リトライ
				this._errorShowEventMessageCallback(_res);
			});
		}

		// エラーポップアップが選択されたとき
		private void _errorShowEventMessageCallback(bool in_result)
		{
			GameSystem.instance.input_service.isInputEnable = false;
			this._connectionShowEventMessage();
		}

		// 次のシーンへ
		private void _nextScene()
		{
			// Uses whatever _jumpEvent stored. With the defaults this is HomeMenu with a null
			// parameter.
			GameSystem.instance.scene_manager.NextScene(this.scene_param_.scene_name_, null, this.scene_param_.parameter_);
		}

		// 次のページに飛ぶパラメーターを保持するだけ（バナー内で使用）
		private class SceneParameter
		{
			public SceneName scene_name_ = SceneName.HomeMenu;
			public object parameter_ = null;
		}
	}
}
