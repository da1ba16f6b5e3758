/*
 * Binds OK and Cancel actions to two buttons, replacing earlier handlers. OK is disabled when
 * materials are short, and a null action makes its click do nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// 覚醒パネルのボタン部: 決定・キャンセル(素材が足りなければ決定できない)
/// </summary>
public class Awake_GridCtrl : MonoBehaviour {

	[SerializeField] private UIButton _OKButton;
	[SerializeField] private UIButton _CancelButton;

	public void SetParam( Action onOK, Action onCancel, bool isShortage )
	{
		_OKButton.isEnabled = !isShortage;
		EventDelegate.Set( _OKButton.onClick, () => { if( onOK != null ) onOK(); } );
		EventDelegate.Set( _CancelButton.onClick, () => { if( onCancel != null ) onCancel(); } );
	}
}
