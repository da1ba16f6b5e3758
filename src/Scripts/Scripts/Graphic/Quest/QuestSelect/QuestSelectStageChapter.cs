/*
 * Fills the chapter panel of one quest-selection entry. Each Setting method shows one of three
 * label groups (main, daily or event), hides the other two, and fills that group's labels. The
 * normal variants split a comma-separated subtitle into top, center and bottom text. The
 * over-drive variants put the whole subtitle in the center label and hide the other two. The AP
 * label, banner and treasure-chest image are set by separate calls, which QuestSelectWindow makes
 * after choosing a chapter variant.
 */
using System;
using UnityEngine;

namespace QuestSelect {
	/// <summary>
	/// クエスト選択 章データ
	/// </summary>
	public class QuestSelectStageChapter : MonoBehaviour {
		//AP
		[SerializeField]
		UILabel _Ap;

		//章情報
		//メイン
		[SerializeField]
		GameObject _MainRoot;
			[SerializeField]
		UILabel _MainTop;
		[SerializeField]
		UILabel _MainCenter;
		[SerializeField]
		UILabel _MainBottom;
			//デイリー
		[SerializeField]
		GameObject _DailyRoot;
		[SerializeField]
		UILabel _DailyTop;
		[SerializeField]
		UILabel _DailyCenter;
		[SerializeField]
		UILabel _DailyBottom;
			//イベント
		[SerializeField]
		GameObject _EventRoot;
		[SerializeField]
		UILabel _EventTop;
		[SerializeField]
		UILabel _EventCenter;
		[SerializeField]
		UILabel _EventBottom;

		[SerializeField]
		UITexture _TreChest;

		[SerializeField]
		UITexture _Banner;

		//章情報表示
		public void SettingChapterInMain(string subtitle) {
			// The split must give at least three parts, or reading text[2] throws; for example
			// ",Foo," splits into "", "Foo", "", which leaves top and bottom empty.
			var text = subtitle.Split(',');
			_MainRoot.SetActive(true);
			_DailyRoot.SetActive(false);
			_EventRoot.SetActive(false);

			_MainTop.gameObject.SetActive(true);
			_MainBottom.gameObject.SetActive(true);
			_MainTop.text = text[0];
			_MainCenter.text = text[1];
			_MainBottom.text = text[2];
		}

		//章情報表示オーバードライブ発動中
		public void SettingChapterInMainOverDrive(string subtitle) {
			_MainRoot.SetActive(true);
			_DailyRoot.SetActive(false);
			_EventRoot.SetActive(false);
			// No split here, so commas in the subtitle appear as they are in the center label.
			_MainTop.gameObject.SetActive(false);

			_MainCenter.text = subtitle;
			_MainBottom.gameObject.SetActive(false);

		}

		public void SettingChapterInDaily(string subtitle, UnityEngine.Color color) {
			var text = subtitle.Split(',');
			_MainRoot.SetActive(false);
			_DailyRoot.SetActive(true);
			_EventRoot.SetActive(false);

			_DailyTop.gameObject.SetActive(true);
			_DailyBottom.gameObject.SetActive(true);
			_DailyTop.text = text[0];
			// Only the outline/effect colour of the center label takes the given colour; top and
			// bottom keep theirs.
			_DailyCenter.effectColor = color;
			_DailyCenter.text = text[1];
			_DailyBottom.text = text[2];
		}

		public void SettingChapterInDailyOverDrive(string subtitle, UnityEngine.Color color) {
			_MainRoot.SetActive(false);
			_DailyRoot.SetActive(true);
			_EventRoot.SetActive(false);
			_DailyTop.gameObject.SetActive(false);

			_DailyCenter.effectColor = color;
			_DailyCenter.text = subtitle;
			_DailyBottom.gameObject.SetActive(false);
		}

		public void SettingChapterInEvent(string subtitle, UnityEngine.Color color) {
			var text = subtitle.Split(',');
			_MainRoot.SetActive(false);
			_DailyRoot.SetActive(false);
			_EventRoot.SetActive(true);
			_EventTop.gameObject.SetActive(true);
			// The bottom label is hidden, but it still receives text[2] below, so the subtitle
			// still needs three parts.
			_EventBottom.gameObject.SetActive(false);

			_EventTop.text = text[0];
			_EventCenter.effectColor = color;
			// Centered pivot is the only difference from SettingChapterInEventTresure, which sets
			// a Left pivot.
			_EventCenter.pivot = UIWidget.Pivot.Center;
			_EventCenter.text = text[1];
			_EventBottom.text = text[2];
		}
		public void SettingChapterInEventTresure(string subtitle, UnityEngine.Color color) {
			var text = subtitle.Split(',');
			_MainRoot.SetActive(false);
			_DailyRoot.SetActive(false);
			_EventRoot.SetActive(true);
			_EventTop.gameObject.SetActive(true);
			_EventBottom.gameObject.SetActive(false);

			_EventTop.text = text[0];
			_EventCenter.effectColor = color;
			_EventCenter.pivot = UIWidget.Pivot.Left;
			_EventCenter.text = text[1];
			_EventBottom.text = text[2];
		}

		/// <summary>
		/// apセット
		/// </summary>
		/// <param name="ap"></param>
		public void SettingAP(int ap) {
			_Ap.text = ap.ToString();
		}

		public void SetBanner(UnityEngine.Texture tex, UnityEngine.Vector2 size) {
			_Banner.mainTexture = null;
			_Banner.mainTexture = tex;
			// Size is truncated to int; QuestSelectWindow passes 800x206.
			_Banner.SetDimensions((int)size.x, (int)size.y);
		}

        public void SetTreasureChest(UnityEngine.Texture tex) {
            _TreChest.mainTexture = null;
            _TreChest.mainTexture = tex;
        }

        public void EnableTreasure(bool enable) {
            // Only toggles visibility; a texture given to SetTreasureChest stays assigned while
            // hidden.
            _TreChest.gameObject.SetActive(enable);
        }
	}
}
