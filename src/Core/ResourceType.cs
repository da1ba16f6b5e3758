/**
 *	@file	ResourceType.cs
 *	@brief	リソースの種別
 *	@date	2014/01/23
 */

/**	 
 * リソースの種別
 */
public enum ResourceType
{
	/// アセットバンドル.
	Assetbundle = 1,							///<! アセットバンドル
	/// 圧縮ファイル.
	Zip = 2,									///<! ZIP
	/// CRIリソース.
	CRI = 3,									///<! CRI
	/// その他.
	Common = 4,
}
