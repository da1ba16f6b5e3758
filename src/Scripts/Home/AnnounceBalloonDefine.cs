namespace HomeMenu
{
	/// <summary>
	/// 吹き出しで扱うイベント種別(titleHomeRespons.EventData.eventType)
	/// 侵入はレイド(Definitions.EventType.RAID)、残りは他のイベント種別と重ならない値
	/// </summary>
	public static class EVENT_TYPE
	{
		public const int INTRUDE = 4;		// 侵入(レイドボス)
		public const int BATTLE_AREA = 7;	// 中央エリア開放
		public const int EASY = 8;			// 中央エリア開放(やさしい)
		public const int RAID_EASY = 9;		// フィーバー(レイド)
		public const int FEVER = 10;		// フィーバータイム
	}

	/// <summary>
	/// 吹き出しで扱うお知らせ種別(titleHomeRespons.EventData.infoType 0:なし 1:レイドボス遭遇 2:救援要請)
	/// </summary>
	public static class EVENT_INFO_TYPE
	{
		public const int RAID = 1;			// レイドボス遭遇
	}
}
