using UnityEngine;
using Trade;

namespace Trade
{
	/// <summary>
	/// シーンパラメータ
	/// </summary>
	public class SceneParameter : PushSceneParameter
	{
	}
}
