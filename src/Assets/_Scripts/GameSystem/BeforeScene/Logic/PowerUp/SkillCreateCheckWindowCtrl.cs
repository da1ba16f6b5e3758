/*
 * Shows a confirmation window with a badge icon, a force sprite and a point count, and records
 * whether OK or Cancel was pressed.
 */
using UnityEngine;
using Common;

public class SkillCreateCheckWindowCtrl : MonoBehaviour {
	
	#region SerializeField
	[SerializeField]
	private GameObject _ItemIcon;

	[SerializeField]
	private UILabel Point;

	[SerializeField]
	private UIButton _Cancel;

	[SerializeField]
	private UIButton _OK;

	[SerializeField]
	private UISprite Force;
	#endregion

	/// <summary>
	/// True only after OK is pressed; each Show and each Cancel reset it.
	/// </summary>
	private bool is_result;

	/// <summary>
	/// 開始状態の設定
	/// </summary>
	public void Show(int itemID, int Select_no, int point, System.Action env) {
		is_result = false;
		_ItemIcon.GetComponent<ItemIcon>().chanageIcon(ItemIcon.ItemCategory.Emblem, itemID);
		_ItemIcon.GetComponent<ItemIcon>().setShadow(false);
		// Select_no indexes this array: 0 gives an empty sprite name, 1 to 4 give the listed
		// sprites, and any other value throws.
		string[] forceNameArray = new string[]{
			string.Empty,
			"party_icon_status_04",
			"party_icon_status_05",
			"party_icon_status_06",
			"party_icon_status_07",
		};
		Force.spriteName = forceNameArray[Select_no];
		Point.text = point.ToString();

		// Both buttons set is_result before calling env, so env can read IsResult at once.
		EventDelegate.Set(_Cancel.onClick, () => {
			is_result = false;
			env();
		});

		EventDelegate.Set(_OK.onClick, () => {
			is_result = true;
			env();
		});
	}

	/// <summary>
	/// 結果の参照
	/// </summary>
	public bool IsResult() {
		return is_result;
	}
}
