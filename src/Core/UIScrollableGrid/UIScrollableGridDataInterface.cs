using UnityEngine;

/**
 * 一覧データを操作するインターフェイス
 */
public interface UIScrollableGridDataInterface
{
	/// <summary>
	/// Gets the length of the data.
	/// </summary>
	/// <value>The length of the data.</value>
	int		data_length
	{
		get;
	}
	
	/// <summary>
	/// Initialize the specified parent and count.
	/// parent：Instanceしていくので、parentを親にしてInstanceして、
	/// countの数だけデータを作る。
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="count">Count.</param>
	void	Initialize(Transform parent, int count);
	
	/// <summary>
	/// Dispose this instance.
	/// オブジェクト破棄時には、dispose関数が呼ばれるので、
	/// ここでInstanceしたデータなど、破棄する
	/// </summary>
	void	Dispose();
	
	/// <summary>
	/// Set the specified obj_index, data_index and position.
	/// </summary>
	/// <param name="obj_index">UIMask内でのindex管理.</param>
	/// <param name="data_index">全データでのindex管理.</param>
	/// <param name="position">Position.</param>
	void	Set(int obj_index, int data_index, Vector3 position);
}
