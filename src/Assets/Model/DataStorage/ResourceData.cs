/// <summary>
/// ダウンロード・読み込みするリソースの情報
/// </summary>
[System.Serializable]
public class ResourceData
{
	public int id;
	public int version;
	public string name;
	public string url;
	public ResourceType type;

	public ResourceData()
	{
	}

	/// <summary>
	/// Copies a master record; resourceType is cast straight to ResourceType, so its number must
	/// match the enum values.
	/// </summary>
	public ResourceData( MasterResourcesData master )
	{
		id = master.resourceId;
		version = master.version;
		name = master.resourceName;
		url = master.resourceUrl;
		type = (ResourceType)master.resourceType;
	}
}
