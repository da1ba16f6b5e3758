/*
 * A plain serializable row of the resource master, holding ids, names, a URL, type, group and
 * timestamps.
 */
using UnityEngine;

/// <summary>
/// リソースマスターの行
/// </summary>
[System.Serializable]
public class MasterResourcesData
{
	public int resourceId;
	public int version;
	public string resourceName;
	public string resourceUrl;
	public int resourceType;
	public int groupId;
	public string created;
	public string modified;
}
