namespace Battle.ServerDummy
{
	/// <summary>
	/// スキルデータ
	/// </summary>
	[UnityEngine.CreateAssetMenu(menuName = "ScriptableObject/Battle/ServerDummy/SkillData", fileName = "SkillData")]
	public class SkillData : UnityEngine.ScriptableObject
	{
		/// <summary>
		/// 種類
		/// </summary>
		public Type type_;

		/// <summary>
		/// 名前
		/// </summary>
		public string name_ = "skill name";

		/// <summary>
		/// タイミング
		/// </summary>
		public EffectTiming timing_;

		/// <summary>
		/// 対象キャラクタ
		/// </summary>
		[ShowEnumDescriptionAttribute]
		public Definitions.CharacterID character_id_;

		/// <summary>
		/// 効果対象
		/// </summary>
		[ShowEnumDescriptionAttribute]
		public Definitions.SkillEffectParameterType parameter_type_;

		/// <summary>
		/// 発動させるバトル種別
		/// </summary>
		[ShowEnumDescriptionAttribute]
		public Definitions.BattleKindFlag battle_kind_ = Definitions.BattleKindFlag.kAll;

		/// <summary>
		/// 対象レンジ
		/// </summary>
		[ShowEnumDescriptionAttribute]
		public Definitions.CharacterRangeFlag range_ = Definitions.CharacterRangeFlag.kAll;

		/// <summary>
		/// 更新量
		/// </summary>
		public int additional_value_;

		/// <summary>
		/// 倍率
		/// </summary>
		public float multiplication_value_ = 1.0f;

		/// <summary>
		/// 発動確率
		/// </summary>
		[UnityEngine.Range(0, 100)]
		public int probability_ = 100;

		/// <summary>
		/// エフェクトメッセージ
		/// </summary>
		public string message_ = string.Empty;

		/// <summary>
		/// 発動タイミング
		/// </summary>
		public enum EffectTiming
		{
			kStart,
			kAttack,
			kDefense,
		}

		/// <summary>
		/// 種類
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// オーブスキル
			/// </summary>
			kPotential,

			/// <summary>
			/// 支援スキル
			/// </summary>
			kSupport,

			/// <summary>
			/// 制限スキル
			/// </summary>
			kLimited,
		}
	}
}
