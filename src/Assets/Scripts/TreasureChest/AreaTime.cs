using UnityEngine;

namespace TreasureChest
{
	/// <summary>
	/// 地域の時間表示クラス.
	/// </summary>
	public class AreaTime : MonoBehaviour
	{
		/// <summary>
		/// バナー本体
		/// </summary>
		[SerializeField]
		private GameObject window_ = null;

		/// <summary>
		/// メッセージを表示するテキスト
		/// </summary>
		[SerializeField]
		private UILabel text_ = null;

		/// <summary>
		/// スプライト名
		/// </summary>
		[SerializeField]
		private string sprite_name_ = null;

		/// <summary>
		/// メッセージ　XX時間　となるフォーマット
		/// </summary>
		private string message_;

		/// <summary>
		/// 時間
		/// </summary>
		private RemainingTime remaining_time_;

		/// <summary>
		/// 時間のタイプ
		/// </summary>
		Definitions.TimeType time_type_;

		/// <summary>
		/// 地域ID
		/// </summary>
		int area_id_;

		/// <summary>
		/// 開始時に実行するイベント
		/// </summary>
		private System.Action<AreaTime> start_event_;

		/// <summary>
		/// 終了時に実行するイベント
		/// </summary>
		private System.Action<AreaTime> end_event_;

		private GameObject parent_;

		/// <summary>
		/// 時間のタイプ
		/// </summary>
		public Definitions.TimeType time_type {
			get { return this.time_type_; }
		}

		public GameObject parent {
			get { return this.parent_; }
		}

		/// <summary>
		/// 地域の時間開放を行うために必要な情報
		/// </summary>
		public class Parameter
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="message">メッセージを表示するテキスト</param>
			/// <param name="start_time">開始時刻</param>
			/// <param name="end_time">終了時刻</param>
			/// <param name="time_type">時間のタイプ</param>
			/// <param name="atlas">アトラス</param>
			/// <param name="parent">親オブジェクト</param>
			public Parameter(string message, string start_time, string end_time, Definitions.TimeType time_type, UIAtlasListData atlas, GameObject parent)
			{
				this.message = message;
				this.start_time = start_time;
				this.end_time = end_time;
				this.time_type = time_type;
				this.atlas = atlas;
				this.parent = parent;
			}

			/// <summary>
			/// アトラス
			/// </summary>
			public UIAtlasListData atlas { get; set; }

			/// <summary>
			/// メッセージを表示するテキスト
			/// </summary>
			public string message { get; set; }

			/// <summary>
			/// 開始時刻
			/// </summary>
			public string start_time { get; set; }

			/// <summary>
			/// 終了時刻
			/// </summary>
			/// <value>The end time.</value>
			public string end_time { get; set; }

			/// <summary>
			/// 時間のタイプ
			/// </summary>
			public Definitions.TimeType time_type { get; set; }

			/// <summary>
			/// 親オブジェクト
			/// </summary>
			public GameObject parent { get; set; }
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		/// <param name="start_event">イベントの開始時に実行するイベント</param>
		/// <param name="end_event">イベントの終了時に実行するイベント</param>
		public void Setup(Parameter parameter, System.Action<AreaTime> start_event, System.Action<AreaTime> end_event)
		{
			this.message_ = parameter.message;
			this.time_type_ = parameter.time_type;
			this.start_event_ = start_event;
			this.end_event_ = end_event;
			this.parent_ = parameter.parent;

			this.remaining_time_ = new RemainingTime(parameter.start_time, parameter.end_time);

			this.SetText();

			this.SetSprite(this.window_.GetComponent<UISprite>(), parameter.atlas, this.sprite_name_);
			this.window_.SetActive(false);
			this.enabled = true;
		}

		/// <summary>
		/// 残り時間のテキストを設定する
		/// </summary>
		private void SetText()
		{
			if (this.window_.activeSelf) {
				string time = this.remaining_time_.GetString();
				string message = string.Format(this.message_, time);
				this.text_.text = message;	
			}
		}

		/// <summary>
		/// アトラスから指定した画像を取得する
		/// </summary>
		/// <param name="atlas">アトラス</param>
		/// <param name="sprite_name">スプライト名称</param>
		private void SetSprite(UISprite sprite, UIAtlasListData atlas, string sprite_name)
		{
			sprite.atlas = atlas[sprite_name];
			sprite.spriteName = sprite_name;
			sprite.MakePixelPerfect();
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			this.enabled = false;
			this.window_.SetActive(false);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			// 時刻を比較する
			var is_start = this.remaining_time_.IsTimeIn();
			var is_end = this.remaining_time_.IsTimeOut();

			// 開始時刻を過ぎていて終了時刻を過ぎていない場合は時間を表示する
			if (is_start && !is_end && !this.window_.activeSelf) {
				this.window_.SetActive(true);
				if (this.start_event_ != null) {
					this.start_event_(this);
				}
			}

			// 終了時刻を過ぎていたら自身のオブジェクトとバナーを無効にする
			if (is_end) {
				this.gameObject.SetActive(false);
				this.window_.SetActive(false);
				if (this.end_event_ != null) {
					this.end_event_(this);
				}
				return;
			}

			// テキストを設定する
			this.SetText();
		}
	}
}
