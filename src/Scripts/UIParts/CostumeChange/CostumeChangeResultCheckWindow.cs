/*
 * Shows a confirmation dialog with a scale tween and runs a callback only if OK is chosen. Show
 * stores the callback, rebinds both buttons and plays the TweenScale forward. Either button plays
 * the tween in reverse. When that reverse finishes, OnScaleOutFinish hides the dialog, fires the
 * callback only after OK, and hides the result window as well.
 */
using UnityEngine;
using System;

public class ResultCheckWindow : MonoBehaviour {

	[SerializeField]
	private GameObject _ResultWindow;
	[SerializeField]
	private GameObject _Window;

	[SerializeField]
	private UIButton _OK;
	[SerializeField]
	private UIButton _Cancel;

	Action	OkAction;

	bool	isOk;

	public void Show (Action _OkAction) {

		OkAction = _OkAction;
		isOk = false;

		_Window.SetActive( true );

		TweenScale _TweenScale = _Window.GetComponent<TweenScale>();

		// EventDelegate.Set replaces any earlier handler, so opening the dialog again does not
		// stack button handlers.
		EventDelegate.Set(_Cancel.onClick, () =>
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false);
			EventDelegate.Set(_TweenScale.onFinished, OnScaleOutFinish);
			_TweenScale.PlayReverse();
		});

		EventDelegate.Set(_OK.onClick, () =>
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false);
			EventDelegate.Set(_TweenScale.onFinished, OnScaleOutFinish);
			_TweenScale.PlayReverse();
			isOk = true;
		});

		EventDelegate.Set(_TweenScale.onFinished, OnScaleInFinish	);	//	デリゲートを追加
		_TweenScale.PlayForward();
		_Window.SetActive( true );
	}

	private void OnScaleInFinish()
	{
		// Unhooks itself after the scale-in, so it runs once per opening.
		_Window.GetComponent<TweenScale>().RemoveOnFinished(new EventDelegate(OnScaleInFinish));
	}

	private void OnScaleOutFinish()
	{
		_Window.GetComponent<TweenScale>().RemoveOnFinished(new EventDelegate(OnScaleOutFinish));
		_Window.SetActive( false );

		// Cancel leaves isOk false, so the callback is skipped and only the windows close.
		if( isOk && OkAction != null )
		{
			OkAction();
		}

		_ResultWindow.SetActive( false );
	}
}
