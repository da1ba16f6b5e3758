/*
 * Runs a two-step present dialog. Show wires up the window and scales it in on the rarity-choice
 * page, picking a choice swaps to the confirmation page, and OK, Cancel or the close button scale
 * the window out. When that tween ends, is_end turns true and the window hides. Callers poll
 * isEndCheck, then read isNext for the answer and GetRare for the chosen tier.
 */
using UnityEngine;

public class PresentSelectWindow : MonoBehaviour
{
	[SerializeField]
	private GameObject _Close;
	[SerializeField]
	private GameObject _SelectRoot;
	[SerializeField]
	private GameObject _FinalAnswerRoot;
	[SerializeField]
	private GameObject _Window;
	private PresentSelectWindow_Select _SelectSorce;
	private PresentSelectWindow_FinalAnswer _FinalAnswerSorce;
	private bool is_end;

	public void Show(int n_num, int r_num, int hr_num, int sr_num)
	{
		// Initialize fetches both page components before anything else, and isNext, SetNext and
		// ResetEndFlag all use them, so Show must run before those calls.
		Initialize(n_num, r_num, hr_num, sr_num);
		_Window.SetActive(true);
		_SelectRoot.SetActive(true);
		// EventDelegate.Set replaces any earlier handler, so showing the window again does not
		// stack callbacks.
		EventDelegate.Set(_Window.GetComponent<TweenScale>().onFinished, OnScaleInFinish);
		_Window.GetComponent<TweenScale>().PlayForward();
	}

	public bool isNext()
	{
		return _FinalAnswerSorce.isNext;
	}

	public void SetNext(bool flag)
	{
		_FinalAnswerSorce.isNext = flag;
	}

	public bool isEndCheck()
	{
		return is_end;
	}

	public void SetEndCheck(bool flag)
	{
		is_end = flag;
	}

	public int GetRare()
	{
		// Returns -1 until a choice is made, otherwise 0 to 4 in the order N, R, HR, SR, all.
		return _SelectRoot.GetComponent<PresentSelectWindow_Select>().GetDispData();
	}

	private void OnClickEnd()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
		EventDelegate.Set(_Window.GetComponent<TweenScale>().onFinished, OnScaleOutFinish);
		_Window.GetComponent<TweenScale>().PlayReverse();
	}

	private void Initialize(int n_num, int r_num, int hr_num, int sr_num)
	{
		_SelectSorce = _SelectRoot.GetComponent<PresentSelectWindow_Select>();
		_FinalAnswerSorce = _FinalAnswerRoot.GetComponent<PresentSelectWindow_FinalAnswer>();
		_SelectSorce.Initialize(n_num, r_num, hr_num, sr_num, () => 
		{
			_SelectRoot.SetActive(false);
			_FinalAnswerRoot.SetActive(true);
			_FinalAnswerSorce.Initialize(_SelectSorce.GetDispData(), OnClickEnd);
		});
		EventDelegate.Set(_Close.GetComponent<UIButton>().onClick, OnClickEnd);
		// Both pages start hidden here, and Show then activates only the selection page.
		_SelectRoot.SetActive(false);
		_FinalAnswerRoot.SetActive(false);
		ResetEndFlag();
	}

	private void OnScaleInFinish()
	{
		_Window.GetComponent<TweenScale>().RemoveOnFinished(new EventDelegate(OnScaleInFinish));
	}

	private void OnScaleOutFinish()
	{
		_Window.GetComponent<TweenScale>().RemoveOnFinished(new EventDelegate(OnScaleOutFinish));
		ResetEndFlag(true);
		_Window.SetActive(false);
	}

	private void ResetEndFlag(bool this_end = false, bool select_end = false, bool final_end = false)
	{
		is_end = this_end;
		_SelectSorce.SetEnd(select_end);
		_FinalAnswerSorce.SetEnd(final_end);
	}
}
