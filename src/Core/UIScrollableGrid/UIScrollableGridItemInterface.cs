/*
 * Grid items receive one value of their type parameter through SetData.
 */
using UnityEngine;

/**
 * UIScrollableGridDataのSetで使われるインターフェース
 */
public interface UIScrollableGridItemInterface<DataType>
{
	void SetData(DataType data);
}
