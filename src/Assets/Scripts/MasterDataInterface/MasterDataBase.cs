/*
 * Base for master tables. SetMaster parses a JSON array into TStruct rows, the subclass's
 * ConvertData fills data_ keyed by TKey, and the raw JSON is written to local storage under
 * file_name. Load reads that file back and runs the same conversion without saving again. The
 * indexer returns default(TData), which is null for class types, when a key is missing.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;

/// <summary>
/// マスターデータの基底クラス
/// サーバーの行(TStruct)をゲーム用の行(TData)に変換してキー(TKey)で引けるようにする
/// </summary>
[System.Serializable]
public abstract class MasterDataBase<TData, TStruct, TKey> : iMaster
{
	/// <summary>
	/// Filled only by the subclass's ConvertData; length counts its keys, so a grouped master
	/// counts groups, not rows.
	/// </summary>
	protected Dictionary<TKey, TData> data_ = new Dictionary<TKey, TData>();

	public abstract string file_name { get; }
	public abstract string master_name { get; }

	protected abstract void ConvertData(TStruct[] in_data);

	/// <summary>
	/// キーに一致するデータ、なければnull
	/// </summary>
	public TData this[TKey key]
	{
		get
		{
			TData data;
			data_.TryGetValue(key, out data);
			return data;
		}
	}

	public int length
	{
		get { return data_.Count; }
	}

	/// <summary>
	/// jsonの内容をマスターの形式に変換する
	/// </summary>
	public void SetMaster(string json, bool save = true)
	{
		// Conversion runs before saving, so JSON that throws while parsing is never written.
		ConvertData(JsonMapper.ToObject<TStruct[]>(json));
		if (save)
		{
			Save(json);
		}
	}

	/// <summary>
	/// jsonをローカルに保存
	/// </summary>
	public void Save(string json)
	{
		GameSystem.instance.local_storage.WriteImmediate(file_name, Encoding.UTF8.GetBytes(json), true);
	}

	/// <summary>
	/// ローカルに保存したjsonを読み込む
	/// </summary>
	public bool Load()
	{
		LocalStorage storage = GameSystem.instance.local_storage;
		if (storage.Exists(file_name) == false)
		{
			return false;
		}
		byte[] data = storage.ReadImmediate(file_name, true);
		if (data == null)
		{
			return false;
		}
		// Passing false avoids writing back the file that was just read.
		SetMaster(Encoding.UTF8.GetString(data), false);
		return true;
	}
}
