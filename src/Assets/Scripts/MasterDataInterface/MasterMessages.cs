/*
 * Converts message rows into text records keyed by integer messageId, replacing any previously
 * loaded set on each conversion.
 */
using UnityEngine;

[System.Serializable]
public class MasterMessages : MasterDataBase<MasterMessageData, WebClient.Struct.MessageData, int>
{
	public override string file_name { get { return "Q7meXBc9zSNw"; } }
	public override string master_name { get { return "masterMessage"; } }
	
	protected override void ConvertData( WebClient.Struct.MessageData[] in_data )
	{
		if (null == in_data) return;
		
		data_.Clear();
		foreach (var t_data in in_data)
		{
			MasterMessageData new_data = new MasterMessageData();
			int.TryParse(t_data.messageId, out new_data.messageId);
			new_data.message = t_data.message;
			new_data.created = t_data.created;
			new_data.modified = t_data.modified;
			
			// A messageId that fails to parse is keyed as 0; a second such row, or any repeated
			// id, makes Add throw.
			data_.Add(new_data.messageId, new_data);
		}
	}
}

[System.Serializable]
public class MasterMessageData
{
	public int messageId;
	public string message;
	public string created;
	public string modified;
}
