/*
 * Asset holding an inspector-editable array, each entry naming a camera animation file and a
 * background asset.
 */
using System;
using UnityEngine;

namespace Battle
{
	/**
	* 必殺技のデータ
	*/
	[CreateAssetMenu (menuName = "ScriptableObject/Battle/BattleKindData")]
	public class BattleKindData : ScriptableObject
	{
		[Serializable]	// inspector に出す用
		public class Data
		{
			public string animation_object_name_;	// カメラアニメーションファイルのファイル名
			public string background_name_;	// 背景アセットのファイル名
		};

		public Data[] data_;

	}
}
