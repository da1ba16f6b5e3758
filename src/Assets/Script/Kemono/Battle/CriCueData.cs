/*
 * An immutable pair of a cue sheet name and a cue name, created by CriCueDictionary so that a cue
 * can be played from its sheet.
 */
using UnityEngine;

namespace Battle
{
	// 逆引きするとシート名が出てくるキューのデータ
	public class CriCueData
	{
		public readonly string sheet_name_;
		public readonly string name_;
		
		public CriCueData(string sheet_name, string name)
		{
			sheet_name_ = sheet_name;
			name_ = name;
		}

		// シート名
		public string sheet_name
		{
			get{ return sheet_name_; }
		}

		// キュー名
		public string name
		{
			get{ return name_; }
		}
	} // class CriCueData
} // namespace Battle
