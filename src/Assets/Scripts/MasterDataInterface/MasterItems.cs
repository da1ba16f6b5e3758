/*
 * Converts item rows into records keyed by item id and type, so the same itemId can appear once
 * per type. Numeric fields that fail to parse become 0; the name, image, description and
 * limitDatetime are copied as strings.
 */
using UnityEngine;

[System.Serializable]
public class MasterItems : MasterDataBase<MasterItemData, WebClient.Struct.ItemData, string>
{
	public override string file_name { get { return "ixteqBpBxTQb"; } }
	public override string master_name { get { return "masterItem"; } }

	protected override void ConvertData(WebClient.Struct.ItemData[] in_data)
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterItemData new_data = new MasterItemData();
			int.TryParse(t_data.itemId, out new_data.itemId);
			int.TryParse(t_data.type, out new_data.type);
			new_data.itemName = t_data.itemName;
			new_data.img = t_data.img;
			new_data.description = t_data.description;
			int.TryParse(t_data.rarity, out new_data.rarity);
			int.TryParse(t_data.useType, out new_data.useType);
			int.TryParse(t_data.value, out new_data.value);
			int.TryParse(t_data.fesCoinValue, out new_data.fesCoinValue);
			new_data.limitDatetime = t_data.limitDatetime;
			
			// キー情報の作成
			string key = new_data.itemId.ToString() + "_" + new_data.type.ToString();
			// Joins itemId and type with an underscore, e.g. item 100 of type 2 is stored as
			// "100_2"; Add throws if the pair repeats.
			data_.Add(key, new_data);
		}
	}
}

// アイテムデータ構造
[System.Serializable]
public class MasterItemData
{
	public int itemId;
	public int type;
	public string itemName;
	public string img;
	public string description;
	public int rarity;
	public int useType;
	public int value;
	public int fesCoinValue;
	public string limitDatetime;
}
