/*
 * Holds evolution rows keyed by their raw id string and answers three lookups: by item id, by
 * weapon, and by costume. Each lookup scans every entry, so when several rows match, the result
 * depends on dictionary enumeration order. The weapon and costume lookups both filter on rarity
 * and evolution and differ in how they choose among matches.
 */
using UnityEngine;

[System.Serializable]
public class MasterEvolutions : MasterDataBase<MasterEvolutionData, WebClient.Struct.EvolutionData, string>
{
	public override string file_name { get { return "qW8NrFDNs9wP"; } }
	public override string master_name { get { return "masterEvolution"; } }
	
	/// <summary>
	/// Returns the first entry in enumeration order whose itemId equals id, or null if none does.
	/// </summary>
	public MasterEvolutionData GetByItemId( int id )
    {
        foreach (var kv in data_)
        {
            var value = kv.Value;
            if (value.itemId == id)
            {
                return value;
            }
        }
        return null;
    }

    public MasterEvolutionData GetByWeapon(
        int rarity,
        int range,
        int evolution,
        int weaponId
    )
    {
        MasterEvolutionData result = null;
        // Every match overwrites result, so when several rows share this weapon, the last one
        // enumerated wins.
        foreach ( var kv in data_ )
        {
            var value = kv.Value;
            if ( value.rarity == rarity
                && value.evolution == evolution
                && value.weaponID == weaponId
            ) {
                result = value;
            }
        }
        // Runs only when no row named this weaponId; it then picks the last row with matching
        // rarity, evolution and range, and null remains if that also fails.
        if ( result == null )
        {
            foreach ( var kv in data_ )
            {
                var value = kv.Value;
                if ( value.rarity == rarity
                    && value.evolution == evolution
                    && value.range == range
                ) {
                    result = value;
                }
            }
	    }
	    return result;
    }
    
	public MasterEvolutionData GetByCostume(
		int rarity,
		int evolution,
		int costumeId
	)
	{
		// 装備品IDが一致するものを優先し、なければ段階と突破アイテムが一致する最初のものを返す
		MasterEvolutionData result = null;
		foreach ( var kv in data_ )
		{
			var value = kv.Value;
			if ( value.rarity == rarity
				&& value.evolution == evolution
			) {
				// The first matching row is kept as a default, and any later row with the wanted
				// costumeID replaces it. Example: rows A (costume 5), B (7), C (5) give C for
				// costumeId 5 and A for costumeId 9.
				if( result == null || value.costumeID == costumeId ){
					result = value;
				}
			}
		}
		return result;
	}

	protected override void ConvertData(WebClient.Struct.EvolutionData[] in_data)
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterEvolutionData new_data = new MasterEvolutionData();
			int.TryParse(t_data.rarity, out new_data.rarity);
			int.TryParse(t_data.range, out new_data.range);   // レアリティ段階
			int.TryParse(t_data.evolution, out new_data.evolution);
			int.TryParse(t_data.itemId, out new_data.itemId);
			int.TryParse(t_data.cnt, out new_data.cnt);
			int.TryParse(t_data.id, out new_data.id);
			int.TryParse(t_data.weaponId, out new_data.weaponID);
			int.TryParse(t_data.costumeId, out new_data.costumeID);
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;
			
			// These checks run after all fields are parsed and use the raw string id; a null or
			// already present id drops the row instead of letting Add throw.
			if (null == t_data.id) continue;
			if (true == data_.ContainsKey(t_data.id)) continue;
			
			// The key is the unparsed string, so "01" and "1" would be separate entries even
			// though both parse to id 1.
			data_.Add(t_data.id, new_data);
		}
	}
}

[System.Serializable]
public class MasterEvolutionData
{
	/// <summary>
	/// 段階
	/// </summary>
	public int rarity;
	/// <summary>
	/// 突破回数
	/// </summary>
	public int range;
	/// <summary>
	/// 突破アイテムID
	/// </summary>
	public int evolution;
	/// <summary>
	/// 突破アイテムID
	/// </summary>
	public int itemId;
	/// <summary>
	/// 必要数
	/// </summary>
	public int cnt;

	public string created;
	public string modified;
	/// <summary>
	/// ID.
	/// </summary>
    public int id;
    /// <summary>
    /// 武器ID.
    /// </summary>
    public int weaponID;
	/// <summary>
	/// 装備品ID.
	/// </summary>
	public int costumeID;
}
