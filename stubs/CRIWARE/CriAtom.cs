// Stand-in for CRIWARE ADX2 (CriAtom, CriAtomCueSheet, CriAtomExAcb, CriAtomEx.CueInfo): sound middleware, a device; it plays nothing.
// The cues of a cue sheet are read from the text asset Resources/CRI/<sheet name>, one cue a line: "<cue name> [<length in ms>]".
using System.Collections.Generic;
using UnityEngine;

public static class CriAtomEx
{
	/// <summary>
	/// キューの情報
	/// </summary>
	public struct CueInfo
	{
		public string name;
		public long length;
	}
}

/// <summary>
/// キューシートの中身 (ACB)
/// </summary>
public class CriAtomExAcb
{
	private CriAtomEx.CueInfo[] cue_infos_;

	internal CriAtomExAcb(CriAtomEx.CueInfo[] cue_infos)
	{
		cue_infos_ = cue_infos;
	}

	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return (CriAtomEx.CueInfo[])cue_infos_.Clone();
	}
}

/// <summary>
/// 読み込んだキューシート
/// </summary>
public class CriAtomCueSheet
{
	public string name;
	public string acbFile;
	public string awbFile;
	public CriAtomExAcb acb;
}

public class CriAtom : MonoBehaviour
{
	private static Dictionary<string, CriAtomCueSheet> cue_sheets_ = new Dictionary<string, CriAtomCueSheet>();

	/// <summary>
	/// キューシートを読み込む。キューの一覧は Resources/CRI/名前 のテキストから
	/// </summary>
	public static CriAtomCueSheet AddCueSheet(string name, string acb_file, string awb_file)
	{
		CriAtomCueSheet cue_sheet;
		if (cue_sheets_.TryGetValue(name, out cue_sheet))
		{
			return cue_sheet;
		}
		List<CriAtomEx.CueInfo> cue_infos = new List<CriAtomEx.CueInfo>();
		TextAsset text = Resources.Load<TextAsset>("CRI/" + name);
		if (text != null)
		{
			foreach (string line in text.text.Split('\n'))
			{
				string[] words = line.Trim().Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
				{
					continue;
				}
				CriAtomEx.CueInfo cue_info = new CriAtomEx.CueInfo();
				cue_info.name = words[0];
				if (words.Length > 1)
				{
					long.TryParse(words[1], out cue_info.length);
				}
				cue_infos.Add(cue_info);
			}
		}
		cue_sheet = new CriAtomCueSheet();
		cue_sheet.name = name;
		cue_sheet.acbFile = acb_file;
		cue_sheet.awbFile = awb_file;
		cue_sheet.acb = new CriAtomExAcb(cue_infos.ToArray());
		cue_sheets_.Add(name, cue_sheet);
		return cue_sheet;
	}

	public static void RemoveCueSheet(string name)
	{
		cue_sheets_.Remove(name);
	}

	public static CriAtomCueSheet GetCueSheet(string name)
	{
		CriAtomCueSheet cue_sheet;
		cue_sheets_.TryGetValue(name, out cue_sheet);
		return cue_sheet;
	}
}
