/*
 * Fills four labels with an item name, its before and after counts, and the signed change between
 * them.
 */
using UnityEngine;

public class Awake_StepThree_BaseCtrl : MonoBehaviour {

	[SerializeField] private UILabel						_ItemNameLabel;
	[SerializeField] private UILabel						_BeforeNumLabel;
	[SerializeField] private UILabel						_AfterNumLabel;
	[SerializeField] private UILabel						_DiffNumLabel;

	public void SetParam( string itemName, int beforeNum ,int afterNum )
	{
		_ItemNameLabel	.text =	itemName;
		_BeforeNumLabel	.text = beforeNum.ToString();
		_AfterNumLabel	.text =	afterNum.ToString();
		// No plus sign is added to the difference, so before 5 and after 3 gives "(-2)", while
		// before 3 and after 5 gives "(2)".
		_DiffNumLabel	.text =	"(" + (afterNum-beforeNum) + ")";
	}
}
