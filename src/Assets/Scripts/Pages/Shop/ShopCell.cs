using System;
using UnityEngine;

/// <summary>
/// ショップ含める古い仕様を整理して新しいものを作っているので
/// そこで各ショップで同じような操作のものを共通化のため作ったもの
/// </summary>
public class ShopCell<T, T2> : MonoBehaviour
{
	// セル要素
	[SerializeField] protected Transform content_;
	[SerializeField] protected UIButton  button_;
		
	/// <summary>
	/// セルのデータを設定する
	/// </summary>
	/// <param name="in_data">商品のマスタのデータ</param>
	/// <param name="callback">押したときのCallBack</param>
	public virtual void SetData(T2 in_data, Action<T, T2> callback)
	{}
}
