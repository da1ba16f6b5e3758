namespace Battle.ServerDummy
{
	/// <summary>
	/// キャラクタデータ
	/// </summary>
	[UnityEngine.CreateAssetMenu(menuName = "ScriptableObject/Battle/ServerDummy/CharacterData", fileName = "CharacterData")]
	public class CharacterData : UnityEngine.ScriptableObject
	{
		/// <summary>
		/// ID
		/// </summary>
		[ShowEnumDescriptionAttribute]
		public Definitions.CharacterID id_;

		/// <summary>
		/// キャラクタ名
		/// </summary>
		public string name_ = "character name";

		/// <summary>
		/// キャラクタアセット名
		/// </summary>
		public string asset_name_ = string.Empty;

		/// <summary>
		/// ボディアセット名
		/// </summary>
		public string body_asset_name_ = string.Empty;

		/// <summary>
		/// 武器アセット名
		/// </summary>
		public string weapon_asset_name_ = string.Empty;

		/// <summary>
		/// 武器IDオーバーライド
		/// </summary>
		public int weapon_id_override_ = -1;

		/// <summary>
		/// レンジ
		/// </summary>
		[ShowEnumDescriptionAttribute]
		public Definitions.CharacterRange range_;

		/// <summary>
		/// フラグ
		/// </summary>
		[ShowEnumDescriptionAttribute]
		public Definitions.CharacterFlag flags_;

		/// <summary>
		/// 攻撃力
		/// </summary>
		public int attack_ = 100;

		/// <summary>
		/// 装甲値
		/// </summary>
		public int armor_ = 100;

		/// <summary>
		/// 敏捷性
		/// </summary>
		public int agility_ = 100;

		/// <summary>
		/// メテオアートを使用するか
		/// </summary>
		public bool use_meteor_art_ = true;

		/// <summary>
		/// キャラクタスキルリスト
		/// </summary>
		public SkillData[] skill_;

		/// <summary>
		/// 支援スキルリスト
		/// </summary>
		public SkillData[] support_skill_;

		/// <summary>
		/// 装備スキルリスト
		/// </summary>
		public SkillData[] equip_skill_;

		/// <summary>
		/// バッジスキルリスト
		/// </summary>
		public SkillData[] badge_skill_;

		/// <summary>
		/// プラーナ
		/// </summary>
		public int prana_;
	}
}
