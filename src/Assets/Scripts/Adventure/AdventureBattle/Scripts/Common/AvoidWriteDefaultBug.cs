/*
 * Records the local position, rotation and scale of every descendant, recursively, and writes them
 * back when the component is disabled. The snapshot is taken on the first enable unless SetData
 * supplied one. CacheTransform rebinds a snapshot to another hierarchy by matching child names, so
 * one recorded tree can be reused on a copy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/**
* シーン立ち上げ時の位置回転スケールの情報を保存しておき
* 非アクティブ化する時に元に戻すようにする
*/
public class AvoidWriteDefaultBug : MonoBehaviour {

	public class TransformData
	{
		public Transform trans_;
		public string name_;
		public Vector3 position_;
		public Quaternion rotation_;
		public Vector3 scale_;
		public TransformData[] children_;
	}
	TransformData[] data_;

	/**
	* 手動で設定
	*/
	public void SetData(TransformData[] data)
	{
		this.data_ = data;
	}

	/**
	* OnEnable
	*/
	void OnEnable()
	{
		// データが設定されていなければ自分で取得
		if(this.data_ == null){
			// Only the first enable records; later enables keep the existing snapshot.
			this.data_ = GetTransformData(transform);
		}
	}

	/**
	* OnDisable
	*/
	void OnDisable()
	{
		// データ再反映
		if(this.data_ != null){
			SetTransformData(this.data_);
		}
	}

	/**
	* 設定を取得
	*/
	public static TransformData[] GetTransformData(Transform trans)
	{
		List<TransformData> children = new List<TransformData>();
		// Only descendants are recorded, never the object's own transform.
		foreach(Transform child in trans){
			TransformData child_data = new TransformData();
			child_data.trans_ = child;
			child_data.name_ = child.name;
			child_data.position_ = child.localPosition;
			child_data.rotation_ = child.localRotation;
			child_data.scale_ = child.localScale;
			child_data.children_ = GetTransformData(child);
			children.Add(child_data);
		}
		return children.ToArray();
	}

	/**
	* データの再設定
	*/
	public static void SetTransformData(TransformData[] data_array)
	{
		for(int i = 0 ; i < data_array.Length ; i++){
			TransformData data = data_array[i];
			var trans = data.trans_;
			// An entry whose transform is gone is skipped together with its whole subtree.
			if(trans != null){
				trans.localPosition = data.position_;
				trans.localRotation = data.rotation_;
				trans.localScale = data.scale_;
				SetTransformData(data.children_);
			}
		}
	}

	/**
	* 位置行列を貰ってキャッシュしなおさせる
	*/
	public static void CacheTransform(Transform trans, TransformData[] data_array)
	{
		for(int i = 0 ; i < data_array.Length ; i++){
			TransformData data = data_array[i];
			// Matches direct children by name; entries with no match keep their old reference and
			// their subtree is not rebound.
			Transform child = trans.Find(data.name_);
			if(child != null){
				data.trans_ = child;
				CacheTransform(child, data.children_);
			}
		}
	}
}
