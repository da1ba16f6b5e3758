using UnityEngine;

/// <summary>
/// デュエルのチュートリアルセル
/// </summary>
public class DuelTutorialCell : MonoBehaviour {

	[SerializeField]
	private UILabel text_label;

	public int Index { get; private set; }

	/// <summary>
	/// 外部から呼ばれる
	/// </summary>
	/// <param name="count">管理番号として使う</param>
	/// <param name="text">チュートリアル説明文</param>
	public void ViewSetting(int count, string text) {
		Index = count;
		text_label.text = text;
	}
}
