namespace webAPI
{
	/// <summary>
	/// APIの値の辞書
	/// </summary>
	public static class ClassDictionary
	{
		/// <summary>
		/// titleHomeRespons.EventData.infoType（0:なし 1:レイドボス遭遇 2:救援要請）
		/// </summary>
		public enum raid_infotype
		{
			INFO = 2,	// 救援要請
		}
	}
}
