/// <summary>
/// アドベンチャー中のバトル演出の開始パラメーター(スクリプトのテーブルから作る)
/// </summary>
public class AdventureBattleParameter
{
	/// <summary>
	/// 演出に出るキャラクター
	/// </summary>
	public class Character
	{
		public Definitions.CharacterID	character_id;
		public int						weapon_id;
		public int						costume_id;
	}

	public Character						attacker;				// 攻撃する側
	public Character						target;					// 攻撃される側
	public Definitions.AttackType			attack;					// 攻撃の種類
	public Definitions.AttackTargetReaction	reaction;				// 攻撃された側の反応
	public float							skip;					// 飛ばす再生時間(秒)
	public string							background;				// 背景のアセット名
	public bool								background_dont_hide;	// 背景を常に表示する
}
