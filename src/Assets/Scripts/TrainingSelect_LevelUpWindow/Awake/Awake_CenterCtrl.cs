/*
 * Shows the owned and required counts of an awakening material with its icon, and records whether
 * the owned count falls short so callers can read IsShortage.
 */
using UnityEngine;

/// <summary>
/// 覚醒パネル中央部: 必要な素材と所持数
/// </summary>
public class Awake_CenterCtrl : MonoBehaviour {

	[SerializeField] private UILabel _HaveNumLabel;
	[SerializeField] private UILabel _NeedNumLabel;
	[SerializeField] private Common.ItemIcon _ItemIcon;

	/// <summary>
	/// 所持数が足りないか
	/// </summary>
	public bool IsShortage { get; private set; }

	/// <summary>
	/// 所持数・必要数・素材のアイコン
	/// </summary>
	public void SetParam( int haveNum, int num, int id, int itemId = 0, Common.ItemIcon.ItemCategory itemCategory = Common.ItemIcon.ItemCategory.Item )
	{
		IsShortage = haveNum < num;
		_HaveNumLabel.text = haveNum.ToString();
		_HaveNumLabel.color = IsShortage ? Color.red : Color.white;
		_NeedNumLabel.text = num.ToString();
		// A positive itemId overrides id for the icon. For example, SetParam(2, 5, 10) shows item
		// 10, a red "2", and IsShortage is true.
		_ItemIcon.chanageIcon( itemCategory, itemId > 0 ? itemId : id );
	}
}
