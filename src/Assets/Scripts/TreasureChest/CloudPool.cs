/*
 * Gives each child sprite, inactive ones included, the atlas from the list that holds its sprite
 * name.
 */
using UnityEngine;

namespace TreasureChest
{
	/// <summary>
	/// マップに掛かる雲（配置済みのスプライトに読み込んだアトラスを設定する）
	/// </summary>
	public class CloudPool : MonoBehaviour
	{
		public void Setup(UIAtlasListData atlas)
		{
			foreach (UISprite cloud in GetComponentsInChildren<UISprite>(true))
			{
				cloud.atlas = atlas[cloud.spriteName];
			}
		}
	}
}
