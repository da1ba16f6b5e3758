/*
 * Enables every collider in the inspector-assigned list; nothing here turns them off again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアル中の一覧ウィンドウ: 案内するアイコンだけ押せるようにする
/// </summary>
public class InfoWindowTutorialCtrl : MonoBehaviour
{
	[SerializeField]
	private List<Collider> _ColliderList = new List<Collider>();

	public void SetColliderEnable()
	{
		foreach( Collider collider in _ColliderList )
		{
			collider.enabled = true;
		}
	}
}
