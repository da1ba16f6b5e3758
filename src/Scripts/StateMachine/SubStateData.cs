/*
 * Keeps a list of scene objects and returns, on request, the first component of a requested type
 * found on them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// サブステートマシンを持つオブジェクトの一覧
/// </summary>
public class SubStateData
{
	/// <summary>
	/// 修業選択のサブステートの種類
	/// </summary>
	public enum TrnType
	{
		TrainingSelect,
		CharaDetail,
		CostumeChange,
		Present,
		MemberList,
	}

	private List<GameObject> obj_list_ = new List<GameObject>();

	public SubStateData()
	{
	}

	/// <summary>
	/// オブジェクトの一覧の設定
	/// </summary>
	public void SetObjectList( List<GameObject> obj_list )
	{
		obj_list_ = obj_list;
	}

	/// <summary>
	/// 一覧のオブジェクトが持つサブステートマシンを取得
	/// </summary>
	public T GetObjectState<T>() where T : Component
	{
		// The list is searched in order, so with two matching objects the earlier one wins; an
		// empty list or no match returns null.
		foreach( GameObject obj in obj_list_ )
		{
			T state = obj.GetComponent<T>();
			if( state != null )
			{
				return state;
			}
		}
		return null;
	}
}
