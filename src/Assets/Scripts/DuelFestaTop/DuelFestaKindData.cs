/*
 * Default icon asset bundle names for the two duel festa kinds; the class is serializable so the
 * inspector can override the array.
 */
namespace DuelFesta
{
	/// <summary>
	/// 決闘祭の種類ごとの表示データ(0: グリプス、1: フェニックス)
	/// </summary>
	[System.Serializable]
	public class DuelFestaKindData
	{
		[System.Serializable]
		public class KindData
		{
			/// <summary>
			/// アイコンのアセットバンドル名
			/// </summary>
			public string object_name_;
		}

		public KindData[] data_ =
		{
			new KindData { object_name_ = "duel_festa_icon_gryps" },
			new KindData { object_name_ = "duel_festa_icon_phoenix" },
		};
	}
}
