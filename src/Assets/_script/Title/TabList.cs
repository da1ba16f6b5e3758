/*
 * Keeps one of three tab buttons as the selected tab, which stays disabled while the others are
 * enabled. The ButtonDisable methods choose which tab is selected.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 3 つのタブボタン(左・中・右)。選んでいるタブは押せなくする
/// </summary>
public class TabList : MonoBehaviour
{
	[SerializeField] private UIButton _LeftTab;
	[SerializeField] private UIButton _CenterTab;
	[SerializeField] private UIButton _RightTab;

	private UIButton selected_;

	public UIButton LeftTabButton { get { return _LeftTab; } }
	public UIButton CenterTabButton { get { return _CenterTab; } }
	public UIButton RightTabButton { get { return _RightTab; } }

	/// <summary>
	/// 左のタブを選択中にする
	/// </summary>
	public void LeftButtonDisable()
	{
		Select( _LeftTab );
	}

	public void CenterButtonDisable()
	{
		Select( _CenterTab );
	}

	public void RightButtonDisable()
	{
		Select( _RightTab );
	}

	/// <summary>
	/// タブ全体の有効・無効(有効にしても選択中のタブは押せない)
	/// </summary>
	public void ButtonEnable( bool flag )
	{
		foreach( UIButton button in new List<UIButton> { _LeftTab, _CenterTab, _RightTab } )
		{
			if( button != null )
			{
				// ButtonEnable(false) disables all three; ButtonEnable(true) enables all but the
				// selected one. Unassigned buttons are skipped.
				button.isEnabled = flag && button != selected_;
			}
		}
	}

	private void Select( UIButton button )
	{
		selected_ = button;
		ButtonEnable( true );
	}
}
