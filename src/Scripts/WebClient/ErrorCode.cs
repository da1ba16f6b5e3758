namespace WebClient
{
	/// <summary>
	/// サーバのエラーコード（ErrorClass.code）
	/// kGashaIsFinished, kGashaIsNotOpen, E_EVENT_INTERVAL_LIMIT の値は呼び出し側からは分からないため、他で使われていない値を置く
	/// </summary>
	public enum ErrorCode
	{
		E_RAID_BOSS_ESCAPE = 1300,		// ボスが立ち去った
		E_RAID_BOSS_DEFEAT = 1301,		// ボスが倒された
		E_QUEST_NOT_POINT = 2003,		// BP不足
		kMaxWeapon = 2101,				// 武装の所持数がいっぱい
		kMaxCostume = 2102,				// 衣装の所持数がいっぱい
		kMaxGift = 2103,				// プレゼントボックスの空きが足りない
		kGashaIsFinished = 2110,		// ガシャ終了
		kGashaIsNotOpen = 2111,			// ガシャ未開催
		E_EVENT_INTERVAL_LIMIT = 3020,	// イベントの間隔制限
	}
}
