/*
 * Converts resource rows into records keyed by resourceId, and exposes the whole dictionary to
 * resource management through GetMasterData.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MasterResources : MasterDataBase<MasterResourcesData, WebClient.Struct.ResourcesData, int>
{
	public override string file_name { get { return "fqxu29sNmFr2"; } }
	public override string master_name { get { return "masterResource"; } }

	/// <summary>
	/// リソース管理で使用しているマスターデータを返す
	/// </summary>
	/// <returns>マスターデータ</returns>
	public Dictionary<int, MasterResourcesData> GetMasterData()
	{
		// Returns the store itself, so changes the caller makes alter this master's data, and a
		// later conversion clears the dictionary the caller holds.
		return data_;
	}	
	
	protected override void ConvertData(WebClient.Struct.ResourcesData[] in_data)
	{
		if (null == in_data) return;

		data_.Clear();
		int check_data = 0;
		foreach (var t_data in in_data)
		{
			// Rows whose resourceType is not an integer are skipped entirely; check_data keeps the
			// parsed value for the record below.
			if( false == int.TryParse(t_data.resourceType, out check_data) ){
				continue;
			}
			MasterResourcesData new_data = new MasterResourcesData();
			int.TryParse(t_data.resourceId, out new_data.resourceId);
			int.TryParse(t_data.version, out new_data.version);
			new_data.resourceName = t_data.resourceName;
			new_data.resourceUrl = t_data.resourceUrl;
			new_data.resourceType = check_data;
			int.TryParse(t_data.groupId, out new_data.groupId);
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;

			// A repeated resourceId makes Add throw, and the remaining rows are not loaded.
			data_.Add(new_data.resourceId, new_data);
		}
	}
}
