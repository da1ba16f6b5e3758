/*
 * Maps cue names to the sheet that holds them. AddSheet reads every cue of a loaded sheet, and
 * GetCueData returns null for unknown names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
	// ADXのキュー名からシート名を逆引きできる辞書
	public class CriCueDictionary
	{
		private Dictionary<string, CriCueData> dictionary_ = new Dictionary<string, CriCueData>();

		// ADXのシートを登録する
		public void AddSheet(string sheet_name)
		{
			CriAtomCueSheet cue_sheet = CriAtom.GetCueSheet(sheet_name);
			if (cue_sheet != null)
			{
				CriAtomEx.CueInfo[] cue_info_list = cue_sheet.acb.GetCueInfoList();
				for (int i = 0, cue_info_length = cue_info_list.Length; i < cue_info_length; ++i)
				{
					string cue_name = cue_info_list[i].name;
					// When two sheets share a cue name, the sheet added first keeps it.
					if (!dictionary_.ContainsKey(cue_name))
					{
						dictionary_.Add(cue_name, new CriCueData(sheet_name, cue_name));
					}
				}
			}
		}

		// キュー名からシート名を逆引きする
		public CriCueData GetCueData(string cue_name)
		{
			CriCueData result;
			dictionary_.TryGetValue(cue_name, out result);
			return result;
		}
	} // class CriCueDictionary
} // namespace Battle
