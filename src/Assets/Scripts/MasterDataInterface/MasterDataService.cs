/*
 * Owns one instance of every master table and keeps them all in master_list_ for bulk work. Init
 * builds fresh instances, exposes each through its typed property and tries to load each from
 * local storage. It sets is_cache only when every load succeeds. SetMaster then sends downloaded
 * JSON to the master whose master_name matches, so names have to be unique across masters for each
 * to receive its data. Init must run before SetMaster or any property is used, because until then
 * the list is empty and the properties are null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マスターデータ管理
/// タイトルでダウンロードしたマスターを保持し、次回起動時はローカルから読み込む
/// </summary>
public class MasterDataService : MonoBehaviour
{
	/// <summary>
	/// Holds the masters in the order of the Add calls in Init; Init loads from this list and
	/// SetMaster searches it.
	/// </summary>
	private List<iMaster> master_list_ = new List<iMaster>();

	/// <summary>
	/// 全てのマスターをローカルから読み込めたか
	/// </summary>
	public bool is_cache { get; private set; }

	/// <summary>
	/// Each property holds the instance created in Init and is null before Init runs. A second Init
	/// replaces them with new instances, which then load again.
	/// </summary>
	public MasterResources resources { get; private set; }
	public MasterCharacters masterCharacters { get; private set; }
	public MasterCharacterWeapons masterCharacterWeapons { get; private set; }
	public MasterCharacterCostumes masterCharacterCostumes { get; private set; }
	public MasterCharacterReactions masterCharacterReactions { get; private set; }
	public MasterCharacterSupports masterCharacterSupports { get; private set; }
	public MasterItems masterItems { get; private set; }
	public MasterSkills masterSkills { get; private set; }
	public MasterSkillLevelUps masterSkillLevelUps { get; private set; }
	public MasterEvolutions masterEvolutions { get; private set; }
	public MasterBaseBadges masterBaseBadges { get; private set; }
	public MasterRewards masterRewards { get; private set; }
	public MasterUserTitle masterUserTitle { get; private set; }
	public MasterUserLevelUps masterUserLevelUps { get; private set; }
	public MasterMessages masterMessages { get; private set; }
	public MasterBattleMessages masterBattleMessages { get; private set; }
	public MasterQuestStages masterQuestStages { get; private set; }
	public MasterQuestSets masterQuestSets { get; private set; }
	public MasterQuestState masterQuestState { get; private set; }
	public MasterQuestAdvs masterQuestAdvs { get; private set; }
	public MasterEvent masterEvents { get; private set; }
	public MasterEventUpReward masterEventUpRewards { get; private set; }
	public MasterEventScoreReward masterEventScoreRewards { get; private set; }
	public MasterEventGuild masterEventGuilds { get; private set; }
	public MasterEventGuildRankWord masterEventGuildRankWords { get; private set; }
	public MasterEpisodeEvent masterEpisodeEvent { get; private set; }
	public MasterEpisodeMains masterEpisodeMains { get; private set; }
	public MasterGashas masterGashas { get; private set; }
	public MasterLotterys masterLotterys { get; private set; }
	public MasterLotteryGroups masterLotteryGroups { get; private set; }
	public MasterDuelRewardEffects masterDuelRewardEffects { get; private set; }
	public MasterDuelBeginnerRewards masterDuelBeginnerRewards { get; private set; }
	public MasterDuelBeginnerRanks masterDuelBeginnerRanks { get; private set; }

	/// <summary>
	/// 初期化、ローカルに保存されたマスターを読み込む
	/// </summary>
	public void Init()
	{
		// Clearing first keeps a repeated Init from leaving the previous instances in the list
		// next to the new ones.
		master_list_.Clear();
		resources = Add(new MasterResources());
		masterCharacters = Add(new MasterCharacters());
		masterCharacterWeapons = Add(new MasterCharacterWeapons());
		masterCharacterCostumes = Add(new MasterCharacterCostumes());
		masterCharacterReactions = Add(new MasterCharacterReactions());
		masterCharacterSupports = Add(new MasterCharacterSupports());
		masterItems = Add(new MasterItems());
		masterSkills = Add(new MasterSkills());
		masterSkillLevelUps = Add(new MasterSkillLevelUps());
		masterEvolutions = Add(new MasterEvolutions());
		masterBaseBadges = Add(new MasterBaseBadges());
		masterRewards = Add(new MasterRewards());
		masterUserTitle = Add(new MasterUserTitle());
		masterUserLevelUps = Add(new MasterUserLevelUps());
		masterMessages = Add(new MasterMessages());
		masterBattleMessages = Add(new MasterBattleMessages());
		masterQuestStages = Add(new MasterQuestStages());
		masterQuestSets = Add(new MasterQuestSets());
		masterQuestState = Add(new MasterQuestState());
		masterQuestAdvs = Add(new MasterQuestAdvs());
		masterEvents = Add(new MasterEvent());
		masterEventUpRewards = Add(new MasterEventUpReward());
		masterEventScoreRewards = Add(new MasterEventScoreReward());
		masterEventGuilds = Add(new MasterEventGuild());
		masterEventGuildRankWords = Add(new MasterEventGuildRankWord());
		masterEpisodeEvent = Add(new MasterEpisodeEvent());
		masterEpisodeMains = Add(new MasterEpisodeMains());
		masterGashas = Add(new MasterGashas());
		masterLotterys = Add(new MasterLotterys());
		masterLotteryGroups = Add(new MasterLotteryGroups());
		masterDuelRewardEffects = Add(new MasterDuelRewardEffects());
		masterDuelBeginnerRewards = Add(new MasterDuelBeginnerRewards());
		masterDuelBeginnerRanks = Add(new MasterDuelBeginnerRanks());

		// A local flag is used so the property changes only once, after every master has been
		// tried.
		bool is_cache = true;
		foreach (iMaster master in master_list_)
		{
			// A failed load does not stop the loop, so every master still reads its own file, but
			// a single failure makes is_cache false for the whole set. For masters built on
			// MasterDataBase, a load fails when the file is absent or reads back as null.
			if (master.Load() == false)
			{
				is_cache = false;
			}
		}
		this.is_cache = is_cache;
	}

	/// <summary>
	/// ダウンロードしたマスターを設定して保存する
	/// </summary>
	/// <param name="in_master_name">マスター名</param>
	/// <param name="in_json">マスターのjson</param>
	public void SetMaster(string in_master_name, string in_json)
	{
		// Matches on master_name with ordinal string equality, and the first match in list order
		// wins.
		iMaster master = master_list_.Find(c => c.master_name == in_master_name);
		if (master == null)
		{
			// An unknown name is logged and ignored, and no master changes.
			Debug.LogWarning("Unknown master : " + in_master_name);
			return;
		}
		master.SetMaster(in_json);
	}

	/// <summary>
	/// Registers the master and returns the same instance, so each line in Init adds and assigns in
	/// one step. T keeps the concrete type for the typed property.
	/// </summary>
	private T Add<T>(T in_master) where T : iMaster
	{
		master_list_.Add(in_master);
		return in_master;
	}
}
