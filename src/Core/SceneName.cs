/**
 * @file   SceneName.cs
 * @brief  シーン名名前空間
 * @date   2013/12/27
 */

/// <summary>
/// シーン名管理クラス
/// </summary>
public enum SceneName
{
	UNDEFINED					= -1,		/// 未定義.
	Introduction				= 0,		/// 導入.
	Title						= 1,		/// タイトル.
	HomeMenu					= 2,		/// ホームメニュー.
	Quest						= 3,		/// クエスト.
	QuestSelect					= 4,		/// クエスト選択.
	Battle						= 5,		/// バトル.
	Adventure					= 6,		/// アドベンチャー.
	TutorialAdventure			= 7,		/// チュートリアルアドベンチャー.
	TutorialBattle				= 8,		/// チュートリアルバトル.
	TutorialDownload			= 9,		/// チュートリアルダウンロード.
	TutorialInputName			= 10,		/// チュートリアル名前入力.
	TutorialImageView			= 11,		/// チュートリアルイメージビュー.
	Gacha						= 12,		/// ガチャ.
	TeamEdit					= 13,		/// チーム編成.
	DuelTop						= 14,		/// デュエルトップ.
	DuelPlayerSelect			= 15,		/// デュエルプレイヤー選択.
	DuelReward					= 16,		/// デュエルリワード.
	DuelRankingList				= 17,		/// デュエルリワードランキング
	Gift						= 18,		/// ギフト.
	Episode						= 19,		/// エピソード.
	Shop						= 20,		/// ショップ.
	UserProfile					= 21,		/// ユーザプロフィール.
	Friend						= 22,		/// フレンド.
	TutorialEnd					= 23,		/// チュートリアル終了.
	Help						= 24,		/// ヘルプ.
	Download					= 25,		/// ダウンロード.
	Item						= 26,		/// アイテム.
	Information					= 27,		/// インフォメーション
	LoginBonus					= 28,		/// ログインボーナス.
	Legal						= 29,		/// ご利用上の注意
	DuelFestaTop				= 30,		/// デュエルフェスタトップ.
	DuelFestaPlayerSelect		= 31,		/// デュエルフェスタプレイヤー選択.
	DuelFestaReward				= 32,		/// デュエルフェスタリワード.
	TrainingSelect				= 33,		/// 修業選択.
	Relief						= 34,		/// 救済.
	GvGGuildRanking				= 35,		/// ギルド戦ギルドランキング.
	Travel						= 36,		/// たび.
	GvG2						= 37,		/// ギルド戦2
	TreasureChest				= 38,		/// 宝箱選択
	Exchange					= 39,		/// 武器/衣装交換
	TreasureChestOpen			= 40,		/// 開封演出
	Mission						= 41,		/// ミッション
	Ranking2					= 42,		/// ランキング2
	QuestSelect2				= 43,		/// クエスト選択2
	Gacha2						= 44,		/// ガチャ2
	Trade						= 45,		/// トレード
}
