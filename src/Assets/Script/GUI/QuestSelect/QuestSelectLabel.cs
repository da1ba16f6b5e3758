/*
 * Sets a label's prompt text from the quest selection type.
 */
using UnityEngine;

namespace QuestSelect {
public class QuestSelectLabel : MonoBehaviour {

	public enum QuestSelectType {
		Chapter,
		Stage,
		Daily
	}

	[SerializeField]
	private UILabel _SelectLabel;

	/// <summary>
	/// <就任の挨拶>ラベルの表示する文言を変更.
	/// </summary>
	/// <param name="type">クエスト選択タイプ.</param>
	public void SettingLabel(QuestSelectType type) {
		this._SelectLabel.text = this.GetLabelText(type);
	}

	/// <summary>
	/// クエスト選択タイプに合わせて、<就任の挨拶>ラベルに表示させる文言を返す.
	/// </summary>
	/// <returns>ラベルに表示させる文言.</returns>
	/// <param name="type">クエスト選択タイプ.</param>
	private string GetLabelText(QuestSelectType type) {
		string ret = string.Empty;
		// Daily shares the stage prompt, and a value outside the enum matches no case and leaves
		// the label empty.
		switch(type) {
		case QuestSelectType.Chapter:
			ret = "章を選んでください。";
			break;
		case QuestSelectType.Stage:
			ret = "ステージを選んでください。";
			break;
		case QuestSelectType.Daily:
			ret = "ステージを選んでください。";
			break;
		}
		return ret;
	}
}
}
