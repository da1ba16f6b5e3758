using UnityEngine;
using Parser;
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
