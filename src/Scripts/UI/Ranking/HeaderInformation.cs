/*
 * Fills a header of seven labels (three on the left, three on the right and a "next" line) from
 * one Data object. A null string hides its label, while any other string, even an empty one, shows
 * it.
 */
using UnityEngine;

namespace Ranking.UI {
	public class HeaderInformation : MonoBehaviour {
		/// <summary>
		/// Holds the seven texts; every field starts as an empty string, so a Data built with the
		/// empty constructor shows all seven labels, but blank.
		/// </summary>
		public class Data {
			public string leftTop = string.Empty;
			public string leftCenter = string.Empty;
			public string leftBottom = string.Empty;
			public string rightTop = string.Empty;
			public string rightCenter = string.Empty;
			public string rightBottom = string.Empty;
			public string next = string.Empty;

			public Data() {
			}

			public Data(
				string leftTop,
				string leftCenter,
				string leftBottom,
				string rightTop,
				string rightCenter,
				string rightBottom,
				string next
			) {
				this.leftTop = leftTop;
				this.leftCenter = leftCenter;
				this.leftBottom = leftBottom;
				this.rightTop = rightTop;
				this.rightCenter = rightCenter;
				this.rightBottom = rightBottom;
				this.next = next;
			}
		}

		[SerializeField]
		private UILabel leftTop;

		[SerializeField]
		private UILabel leftCenter;

		[SerializeField]
		private UILabel leftBottom;

		[SerializeField]
		private UILabel rightTop;

		[SerializeField]
		private UILabel rightCenter;

		[SerializeField]
		private UILabel rightBottom;

		[SerializeField]
		private UILabel next;

		public void Set(Data data) {
			SetLabel(leftTop, data.leftTop);
			SetLabel(leftCenter, data.leftCenter);
			SetLabel(leftBottom, data.leftBottom);
			SetLabel(rightTop, data.rightTop);
			SetLabel(rightCenter, data.rightCenter);
			SetLabel(rightBottom, data.rightBottom);
			SetLabel(next, data.next);
		}

		/// <summary>
		/// Hiding acts on the label's GameObject, so a label hidden by one Set call comes back as
		/// soon as a later call passes non-null text.
		/// </summary>
		private static void SetLabel(UILabel label, string text) {
			var isNotNull = text != null;
			label.gameObject.SetActive(isNotNull);
			if(isNotNull) {
				label.text = text;
			}
		}
	}
}
