/*
 * Maps sprite names to the atlas holding them and builds the table lazily on the first lookup.
 * Null atlases are skipped. When two atlases share a sprite name, the earlier one in the list
 * wins. Unknown names return null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アトラスのリスト: スプライト名からそのスプライトを持つアトラスを引く (アセットバンドルから読む)
/// </summary>
public class UIAtlasListData : MonoBehaviour
{
	[SerializeField] private List<UIAtlas> atlas_list_ = new List<UIAtlas>();

	private Dictionary<string, UIAtlas> atlas_dictionary_;

	/// <summary>
	/// スプライト名 → アトラスの表を作る
	/// </summary>
	public void Init()
	{
		atlas_dictionary_ = new Dictionary<string, UIAtlas>();
		foreach (var atlas in atlas_list_)
		{
			if (atlas == null)
			{
				continue;
			}
			foreach (var sprite in atlas.spriteList)
			{
				if (!atlas_dictionary_.ContainsKey(sprite.name))
				{
					atlas_dictionary_.Add(sprite.name, atlas);
				}
			}
		}
	}

	/// <summary>
	/// そのスプライトを持つアトラス (無ければ null)
	/// </summary>
	public UIAtlas this[string sprite_name]
	{
		get
		{
			if (atlas_dictionary_ == null)
			{
				Init();
			}
			UIAtlas atlas;
			// A null name is looked up as an empty string, since Dictionary throws on null keys.
			atlas_dictionary_.TryGetValue(sprite_name ?? string.Empty, out atlas);
			return atlas;
		}
	}
}
