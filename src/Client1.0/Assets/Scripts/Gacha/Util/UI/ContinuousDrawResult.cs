/*
 * Adds one icon per draw result to a grid and lays the grid out. SetCloseEvent connects the close
 * button to OnClose, and ResetCloseEvent clears every handler on that button. Clear destroys the
 * icons so the list can be filled again.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

/// <summary>
/// 連続で引いた結果の一覧（引いた物のアイコンを並べ、閉じるボタンで閉じる）
/// </summary>
public class ContinuousDrawResult : MonoBehaviour
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private ItemIcon iconPrefab;

	[SerializeField]
	private UIButton closeButton;

	public event Action onClose;

	public void Show(List<GachaAPIData.GachaDrawData> drawDataList)
	{
		foreach (var data in drawDataList)
		{
			ItemIcon icon = Instantiate(iconPrefab);
			grid.AddChild(icon.transform);
			icon.gameObject.SetActive(true);
			// The draw data's numeric type is cast straight to an item category, and only type and
			// id are passed.
			icon.chanageIcon((ItemIcon.ItemCategory)data.type, data.id);
		}
		grid.Reposition();
	}

	/// <summary>
	/// 閉じるボタンを有効にする
	/// </summary>
	public void SetCloseEvent()
	{
		EventDelegate.Set(closeButton.onClick, OnClose);
	}

	public void ResetCloseEvent()
	{
		closeButton.onClick.Clear();
	}

	public void Clear()
	{
		foreach (Transform icon in grid.GetChildList())
		{
			grid.RemoveChild(icon);
			Destroy(icon.gameObject);
		}
	}

	private void OnClose()
	{
		// The select sound plays on each close, even with no onClose subscriber.
		GameSystem.instance.cri_manager.PlaySE("common_se", "select");
		if (onClose != null)
		{
			onClose();
		}
	}
}
