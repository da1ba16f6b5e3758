using System.Collections.Generic;
using WebClient.Struct;

/// <summary>
/// 修業選択・チーム編成・エピソードの間で受け渡すシーンパラメータ
/// </summary>
public class MoveParamData
{
	/// <summary>
	/// 対象キャラクター / 衣装
	/// </summary>
	public int characterId { get; set; }
	public int costumeId { get; set; }

	/// <summary>
	/// 遷移先で開くステート(0: キャラ詳細, 10: 着替え)
	/// </summary>
	public int NextState { get; set; }

	/// <summary>
	/// 戻り先のシーン
	/// </summary>
	public SceneName NextScene { get; set; }

	/// <summary>
	/// ルックアップ(3D 表示)で開くか
	/// </summary>
	public bool isLookUp { get; set; }

	public List<Character> CharacterData { get; set; }

	/// <summary>
	/// チーム編成の設定と、戻ったときに復元する編成・装備
	/// </summary>
	public TeamEditSetting team_edit_setting_;
	public Party party_data_ { get; set; }
	public PartyData.MainTeam target_character_ { get; set; }
	public bool isEquipChange { get; set; }
}
