/**
 *	@file	ModelType.cs
 *	@brief	モデル部位定義
 *	@date	2014/01/25
 *	@note
 *	0 < ModelType < 10
 */
public enum	ModelType
{
	kBody				= 0,	//!< ボディ.
	kFace				= 1,	//!< 顔.
	kHair				= 2,	//!< 髪.
	kAccessoryHead		= 3,	//!< 頭アクセサリ.
	kAccessoryEye		= 4,	//!< 目アクセサリ.
	kAccessoryHip		= 5,	//!< 腰アクセサリ.
	kAccessoryBack		= 6,	//!< 背中アクセサリ.
	kAccessoryHandR		= 7,	//!< 右手アクセサリ.
	kAccessoryHandL		= 8,	//!< 左手アクセサリ.
	kWeapon				= 9,	//!< 武器.
};
