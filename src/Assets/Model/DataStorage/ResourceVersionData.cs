/*
 * Keeps a map from resource id to the locally stored version and saves it as "id,version" lines in
 * a storage file after every change. Load rebuilds the map from that file. A resource needs an
 * update when it has no entry or a lower version.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// ローカルに保存したリソースのバージョン
/// </summary>
public class ResourceVersionData
{
	private const string kFileName = "ResourceVersion";

	// リソースID → バージョン
	private Dictionary<int, int> version_ = new Dictionary<int, int>();

	/// <summary>
	/// 保存したバージョンの読み込み
	/// </summary>
	public void Load()
	{
		version_.Clear();
		LocalStorage storage = GameSystem.instance.local_storage;
		if( !storage.Exists( kFileName ) )
		{
			return;
		}

		byte[] data = storage.ReadImmediate( kFileName, false );
		if( data == null )
		{
			return;
		}

		foreach( string line in Encoding.UTF8.GetString( data ).Split( '\n' ) )
		{
			string[] columns = line.Split( ',' );
			int id;
			int version;
			// Lines that are not exactly two integer columns are skipped, such as the empty line
			// after the last newline; a repeated id keeps its last value.
			if( columns.Length == 2 && int.TryParse( columns[0], out id ) && int.TryParse( columns[1], out version ) )
			{
				version_[id] = version;
			}
		}
	}

	/// <summary>
	/// マスターのリソースが更新されているか
	/// </summary>
	public bool IsUpdateVersion( MasterResourcesData master )
	{
		return IsUpdateVersion( master.resourceId, master.version );
	}

	public bool IsUpdateVersion( int id, int version )
	{
		int current;
		// With version 3 stored, version 4 needs an update and version 3 does not.
		return !version_.TryGetValue( id, out current ) || current < version;
	}

	/// <summary>
	/// 保存したリソースのバージョンを記録
	/// </summary>
	public void SetVersion( ResourceData data )
	{
		version_[data.id] = data.version;
		Save();
	}

	/// <summary>
	/// 記録を消す
	/// </summary>
	public void Clear()
	{
		version_.Clear();
		Save();
	}

	private void Save()
	{
		StringBuilder builder = new StringBuilder();
		foreach( KeyValuePair<int, int> pair in version_ )
		{
			builder.Append( pair.Key ).Append( ',' ).Append( pair.Value ).Append( '\n' );
		}
		GameSystem.instance.local_storage.WriteImmediate( kFileName, Encoding.UTF8.GetBytes( builder.ToString() ), false );
	}
}
