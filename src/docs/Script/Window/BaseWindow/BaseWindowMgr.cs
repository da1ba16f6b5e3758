/*
 * Fills a window header with a title and a held count, adding a slash and a maximum only when the
 * maximum is positive.
 */
using UnityEngine;

public class BaseWindowMgr : MonoBehaviour 
{
	[SerializeField]
	private UILabel _Title;
	/// <summary>
	/// 現在の所持数
	/// </summary>
	[SerializeField]
	private UILabel _Num;
	[SerializeField]
	private GameObject _Slash;
	/// <summary>
	/// 最大所持数
	/// </summary>
	[SerializeField]
	private UILabel _MaxNum;

	public void Initialize(string title, int num, int maxNum)
	{
		_Title.text = title;
		_Num.text = num.ToString();
		// A maximum of 0 or below hides both, so 5 with max 0 shows just 5, while 5 with max 20
		// shows 5, the slash and 20.
		if (0 < maxNum)
		{
			_MaxNum.gameObject.SetActive(true);
			_Slash.SetActive(true);
			_MaxNum.text = maxNum.ToString();
		}
		else
		{
			_MaxNum.gameObject.SetActive(false);
			_Slash.SetActive(false);
		}
	}

}
