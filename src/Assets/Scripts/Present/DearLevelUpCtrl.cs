/*
 * Shows one stat's value before and after a level-up as two text labels.
 */
using UnityEngine;

namespace Present
{
	public class DearLevelUpCtrl : MonoBehaviour
	{
		[SerializeField] private UILabel	_BeforeLabel = null;
		[SerializeField] private UILabel	_AfterLabel	= null;

		public void SetParam(int before, int after)
		{
			_BeforeLabel.text = before.ToString();
			_AfterLabel.text = after.ToString();
		}
	}
}
