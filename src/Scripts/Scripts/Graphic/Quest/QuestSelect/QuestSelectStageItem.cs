using UnityEngine;

namespace QuestSelect {

	/// <summary>
	/// クエスト選択ステージ選択のアイテム
	/// </summary>
	public class QuestSelectStageItem : MonoBehaviour {
		//区別用
		[SerializeField]
		UITexture _BannerTexture;
		[SerializeField]
		GameObject _NewIconObject;

		//デイリー
		[SerializeField]
		ChapterItem _ChapterItem = new ChapterItem();
		//ステージ
		[SerializeField]
		StageItem _StageItem = new StageItem();

		public enum ItemType {
			Chapter,
			Stage,
		}

		/// <summary>
		/// バナーセット
		/// </summary>
		/// <param name="tex"></param>
		/// <param name="size"></param>
		public void SetBanner(Texture tex, Vector2 size) {
			_BannerTexture.mainTexture = null;
			_BannerTexture.mainTexture = tex;
			_BannerTexture.SetDimensions((int)size.x, (int)size.y);
		}

		/// <summary>
		/// 新規Icon表示切替
		/// </summary>
		/// <param name="enable"></param>
		public void EnableNewIcon(bool enable) {
			_NewIconObject.SetActive(enable);
		}

		/// <summary>
		/// デイリー取得
		/// </summary>
		public ChapterItem GetChapterItem {
			get {return _ChapterItem;}
		}

		/// <summary>
		/// ステージ取得
		/// </summary>
		public StageItem GetStageItem {
			get { return _StageItem; }
		}

		/// <summary>
		/// 表示状態区別
		/// </summary>
		public void SelectItem( ItemType type) {
			switch(type) {
				case ItemType.Chapter:
					_StageItem.ObjectRoot.SetActive(false);
					_ChapterItem.ObjectRoot.SetActive(true);
					break;
				case ItemType.Stage:
					_ChapterItem.ObjectRoot.SetActive(false);
					_StageItem.ObjectRoot.SetActive(true);
					break;
			}
		}


		[System.Serializable]
		public class ChapterItem {
			[SerializeField]
			GameObject _ObjectRoot;
			[SerializeField]
			UILabel _ChapterLabel;
			[SerializeField]
			UILabel _SerchLabel;
			[SerializeField]
			GameObject _SerchObject;

			/// <summary>
			/// オブジェクトルート取得
			/// </summary>
			public GameObject ObjectRoot {
				get { return _ObjectRoot; }
			}

			/// <summary>
			/// フォーマットでのチャプターセット
			/// </summary>
			/// <param name="format_text"></param>
			public void SetChapter(string format_text) {
				_ChapterLabel.text = format_text;
			}

			public void EnableSerchIcon(bool enable) {
				_SerchLabel.text = "進行中";
				_SerchObject.SetActive(enable);
			}
		}

		[System.Serializable]
		public class StageItem {
			[SerializeField]
			GameObject _ObjectRoot;

			//メイン
			[SerializeField]
			GameObject _MainRoot;
			[SerializeField]
			UILabel _ChapterLabel;
			[SerializeField]
			UILabel _StageNameLabel;
			[SerializeField]
			UILabel _StageNumLabel;

			//必要AP
			[SerializeField]
			UILabel _NeedAPLabel;
			[SerializeField]
			UILabel _SerchLabel;
			//兵隊プール
			[SerializeField]
			QuestSelectBoss _BossCount;

			//デイリー
			[SerializeField]
			GameObject _DailyRoot;
			[SerializeField]
			UILabel _DailyTop;
			[SerializeField]
			UILabel _DailyCenter;
			[SerializeField]
			UILabel _DailyBottom;

			[SerializeField]
			GameObject _SerchIcon;

			/// <summary>
			/// オブジェクトのルート取得
			/// </summary>
			public GameObject ObjectRoot {
				get { return _ObjectRoot; }
			}

			/// <summary>
			/// ボスカウント用取得
			/// </summary>
			public QuestSelectBoss BossCount {
				get { return _BossCount; }
			}

			/// <summary>
			/// チャプターセット
			/// </summary>
			/// <param name="chapter"></param>
			public void SetChapter(string chapter) {
				_ChapterLabel.text = chapter;
			}

			/// <summary>
			/// ステージ名セット
			/// </summary>
			/// <param name="name"></param>
			public void SetStageName(string name) {
				_MainRoot.SetActive(true);

				_DailyRoot.SetActive(false);

				_StageNameLabel.text = name;
			}

			/// <summary>
			/// ステージ番号セット
			/// </summary>
			/// <param name="num"></param>
			public void SetStageNum(int num) {
				_StageNumLabel.text = string.Format("ステージ　{0:00}",num);
			}

			/// <summary>
			/// デイリーイベントデータを一括でセット
			/// </summary>
			/// <param name="text"></param>
			/// <param name="color"></param>
			public void SetDeilyText(string text, Color color) {
				var t = text.Split(',');
				SetDeilyTop(t[0]);
				SetDeilyCenter(t[1], color);
				SetDeilyBottom(t[2]);
			}

			/// <summary>
			/// デイリー上
			/// </summary>
			/// <param name="text"></param>
			public void SetDeilyTop(string text) {
				_DailyTop.text = text;
			}

			/// <summary>
			/// デイリー中央
			/// </summary>
			/// <param name="text"></param>
			/// <param name="color"></param>
			public void SetDeilyCenter(string text, Color color) {
				_MainRoot.SetActive(false);

				_DailyRoot.SetActive(true);

				_DailyCenter.text = text;
				_DailyCenter.effectColor = color;
			}

			/// <summary>
			/// デイリー下
			/// </summary>
			/// <param name="text"></param>
			public void SetDeilyBottom(string text) {
				_DailyBottom.text = text;
			}

			/// <summary>
			/// NeedAP数をセット
			/// </summary>
			/// <param name="ap"></param>
			public void SetNeedAP(int ap) {
				_NeedAPLabel.text = ap.ToString();
			}

			public void SetSerchLabel(string serch) {
				_SerchLabel.text = serch;
			}



			/// <summary>
			/// チャプター名の有効無効
			/// </summary>
			/// <param name="enable"></param>
			public void EnableChapter(bool enable) {
				_ChapterLabel.gameObject.SetActive(enable);
			}

			/// <summary>
			/// ステージ番号の有効無効
			/// </summary>
			/// <param name="enable"></param>
			public void EnableStageNum(bool enable) {
				_StageNumLabel.gameObject.SetActive(enable);
			}

			/// <summary>
			/// 捜索隊アイコンの有効無効
			/// </summary>
			/// <param name="enable"></param>
			public void EnableSerchIcon(bool enable) {
				_SerchIcon.SetActive(enable);
			}
		}
	}
}
