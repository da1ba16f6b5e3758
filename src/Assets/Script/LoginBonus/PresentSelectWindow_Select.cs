/*
 * Offers one button per rarity tier plus one for all tiers, each enabled only when its count is
 * above zero. A click records the tier, marks the page ended and then calls the callback passed to
 * Initialize.
 */
using UnityEngine;

public class PresentSelectWindow_Select : MonoBehaviour
{
	[SerializeField]
	private UIButton _SelectAll;
	[SerializeField]
	private UIButton _NAll;
	[SerializeField]
	private UIButton _RAll;
	[SerializeField]
	private UIButton _HRAll;
	[SerializeField]
	private UIButton _SRAll;
	private bool is_end;
	private DispState _Disp = DispState.NONE;

	public void Initialize(int n_num, int r_num, int hr_num, int sr_num, System.Action env = null)
	{
		_Disp = DispState.NONE;
		// SelectAll uses the sum of all counts. With counts 0, 3, 0 and 1, NAll and HRAll are
		// disabled, while RAll, SRAll and SelectAll (total 4) stay enabled.
		ButtonSetting(ref _SelectAll, n_num + r_num + hr_num + sr_num, () => { onClick(DispState.SelectAll); if(env != null) { env(); } });
		ButtonSetting(ref _NAll, n_num, () => { onClick(DispState.NAll); if (env != null) { env(); } });
		ButtonSetting(ref _RAll, r_num, () => { _Disp = DispState.RAll; onClick(DispState.RAll); if (env != null) { env(); } });
		ButtonSetting(ref _HRAll, hr_num, () => { onClick(DispState.HRAll); if (env != null) { env(); } });
		ButtonSetting(ref _SRAll, sr_num, () => { onClick(DispState.SRAll); if (env != null) { env(); } });
	}

	public int GetDispData()
	{
		return (int)_Disp;
	}

	public bool isEndCheck()
	{
		return is_end;
	}

	public void SetEnd(bool flag)
	{
		is_end = flag;
	}

	private void ButtonSetting(ref UIButton btn, int num, System.Action env = null)
	{
		if (num <= 0)
		{
			btn.isEnabled = false;
		}
		else
		{
			btn.isEnabled = true;
			EventDelegate.Set(btn.onClick, () => { if(env != null) { env(); } });
		}
	}

	private void onClick(DispState _disp)
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false, 0);
		// Set before the callback runs, so the window's GetDispData call inside that callback sees
		// the new tier.
		_Disp = _disp;
		SetEnd(true);
	}

	private enum DispState
	{
		NONE = -1,
		NAll = 0,
		RAll,
		HRAll,
		SRAll,
		SelectAll
	}
}
