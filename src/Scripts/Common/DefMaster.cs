/// <summary>
/// Numeric codes 1 to 15 naming the category of a granted object, such as weapon, costume, item,
/// magic stone, ticket or trade item; the notes say bonus points are held on the user like user
/// experience, while event points are held as items.
/// </summary>
public class ItemTypeDefine
{
	public const int	OBJECT_TYPE_WEAPON_			= 1;  	//!< 武器
	public const int	OBJECT_TYPE_COSTUME_		= 2;	//!< コスチューム
	public const int	OBJECT_TYPE_ITEM_			= 3;	//!< アイテム
	public const int	OBJECT_TYPE_MANADITE_		= 4;	//!< 魔法石
	public const int	OBJECT_TYPE_RAREMANADITE_	= 5;	//!< レア魔法石
	public const int	OBJECT_TYPE_GASHA_TICKET_	= 6;	//!< ガシャチケット
	public const int	OBJECT_TYPE_USER_EXP_		= 7;	//!< ユーザーexp		
	public const int	OBJECT_TYPE_BONUS_POINT_	= 8;	//!< ボーナスポイント：扱いはユーザーに保持(userexpと同じ)
	public const int	OBJECT_TYPE_EVENT_POINT_	= 9;	//!< イベントポイント：扱いはアイテムへ保持
	public const int	OBJECT_TYPE_BASE_BADGE_		= 10;	//!< 拠点バッジ
	public const int	OBJECT_TYPE_BASE_BADGE_DEL_	= 11;	//!< 拠点バッジハンマー（バッジ削除に使う）
	public const int	OBJECT_TYPE_EVOLUTION_ITEM_	= 12;	//!< 進化アイテム
	public const int	OBJECT_TYPE_MARKET_ITEM		= 13;	//!< 交易アイテム
	public const int	OBJECT_TYPE_RARE_MARKET_ITEM	= 14;	//!< レア交易アイテム
	public const int	OBJECT_TYPE_TREASURE_COLLECTION_ITEM	= 15;	//!< 交易秘宝アイテム
}
