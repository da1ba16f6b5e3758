using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アバターの装備(体・髪・顔・武器など)のアセット
/// 部位ごとのモデルと、それを付けるロケーター
/// </summary>
public class AvatarEquipment : ScriptableObject
{
	public List<ModelPartsObject> model_parts_list = new List<ModelPartsObject>();
}

/// <summary>
/// 装備の1部位
/// </summary>
[System.Serializable]
public class ModelPartsObject
{
	public ModelType		type;		// 部位
	public Transform		model;		// モデルのプレハブ
	public Vector3			angle;		// ロケーターに付ける時の角度
	public ModelLocator		locator;	// 付けるロケーター
}
