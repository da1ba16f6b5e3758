/*
 * Shows the confirmation text for the chosen tier and wires OK and Cancel. Each of them marks the
 * page ended, stores the answer in isNext and then calls the window's close callback.
 */
using UnityEngine;

public class PresentSelectWindow_FinalAnswer : MonoBehaviour
{
	[SerializeField]
	private UILabel _Text;
	[SerializeField]
	private UIButton _OK;
	[SerializeField]
	private UIButton _Cancel;

	private bool is_end;
	private bool is_next;

	public bool isNext
	{
		get
		{
			return is_next;
		}
		set
		{
			is_next = value;
		}
	}

	public void Initialize(int _disp, System.Action env = null)
	{
		_Text.text = DispText(_disp);
		EventDelegate.Set(_OK.onClick, () => 
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false, 0);
			SetEnd(true);
			is_next = true;
			if(env != null)
			{
				env();
			}
		});
		EventDelegate.Set(_Cancel.onClick, () => 
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
			SetEnd(true);
			is_next = false;
			if(env != null)
			{
				env();
			}
		});
	}

	public bool isEndCheck()
	{
		return is_end;
	}

	public void SetEnd(bool flag)
	{
		is_end = flag;
	}

	private string DispText(int _disp)
	{
		string[] disp_lists = new string[] { "N以下", "R以下", "HR以下", "SR以下", "全て" };
		// The index must be 0 to 4, following the selection page's tier order; for example, 2
		// picks the HR label.
		return disp_lists[_disp] + "のアイテムプレゼントします\nよろしいですか？";
	}
}
