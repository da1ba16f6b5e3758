/*
 * Treasure chest constants: an atlas name, a zeroed timestamp string, a small-icon suffix, and
 * enums for timed-event kinds and area kinds.
 */
namespace TreasureChest
{
/// <summary>
/// 定義定数.
/// </summary>
public static class Definitions
{
	public const string             ATLAS_TRADE_MATERIAL = "atlas_trade_material";      //!< ポーチアイテムのアトラスファイル名
	public const string             ZERO_TIME = "0000-00-00 00:00:00";                  //!< ゼロ時間表記
	public const string             SUFFIX_SMALL_ICON = "_s";                           //!< 小アイコンの接尾辞

	public enum TimeType
	{
		/// <summary>
		/// AreaOpen is pinned to 0, so IncidenceUp is 1 and BonusTime is 2.
		/// </summary>
		AreaOpen = 0,                                                                   //!< エリア解放
		IncidenceUp,                                                                    //!< 出現率アップ
		BonusTime                                                                       //!< ボーナスタイム
	}

	public enum	AreaType
	{
		Normal = 0,
		Center = 1,
	}
}

}
