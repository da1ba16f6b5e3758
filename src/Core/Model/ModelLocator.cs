/**
 *	@file	ModelLocator.cs
 *	@brief	モデルロケータ
 *	@date	2013/04/23
 *	@note
 *	ユニティ標準はパーツ座標系にノード情報が含まれているため
 *	エフェクトなどを取り付ける際に余計な情報が乗ってしまう。
 *	本エフェクトはその原点位置になる空間を状態別に保持する
 *
 *	0 < ModelLocator < inf
 */
public enum ModelLocator : int
{
	kNeck						= 0,
	kHead						= 1,
	kChest						= 2,
	kHeadLocator				= 3,	/// //< 頭部.
	kHandRLocator				= 4,	/// //< 右手.
	kHandLLocator				= 5,	/// //< 左手.
	kArmRLocator				= 6,	/// //< 右腕.
	kArmLLocator				= 7,	/// //< 左腕.
	kEffectBodyLocator			= 8,	/// //< ボディ.
	kEffectFootLocator			= 9,	/// //< 足.
	kBody						= 10 ,	/// //< 汎用部位.
	kNone						= 11 ,	/// //< なし.
	kSayaLocator				= 12 ,	/// //< さや.
	kWingLocator				= 13 ,	/// //< 羽.
	kWeapon01Locator			= 14 ,	/// //< 武器01.
	kWeapon02Locator			= 15 ,	/// //< 武器02.
	kWeapon03Locator			= 16 ,	/// //< 武器03.
	kFlyDiskLocator				= 17 ,	/// //< フライディスク.
	kFlyRabbit01Locator			= 18 ,	/// //< フライラビット1.
	kFlyRabbit02Locator			= 19 ,	/// //< フライラビット2.
	kFlyRabbit03Locator			= 20 ,	/// //< フライラビット3.
	kFlyRabbit04Locator			= 21 ,	/// //< フライラビット4.
}
