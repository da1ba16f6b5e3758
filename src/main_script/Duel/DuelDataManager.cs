/*
 * Keeps duel state that lasts across scene changes in one lazily created instance: the player's
 * duel data, the chosen deck, loaded backgrounds, a fever-time deadline and the character whose
 * voice is loaded. The display helpers read duel_data and master data through GameSystem to build
 * class sprite names, rank names and point texts. SetDuelData must run before any helper that
 * falls back to the player's own values. The one-argument voice play reuses the character that
 * DuelPartnerVoiceLoad stored.
 */
using System;
using UnityEngine;
using WebClient.API;
using WebClient.Struct;

/// <summary>
/// 決闘の各シーンで共有するデータ
/// 決闘情報、選択中のデッキ、背景、フィーバータイム、階級の表示
/// </summary>
public class DuelDataManager
{
	public enum DuelType
	{
		duel,
		gryps,
		phoenix,
	}

	public enum UserClass
	{
		Beginner = 1,
		Master = 2,
	}

	private const string kDuelBackground = "bg_duel";

	/// <summary>
	/// Created on the first read of Instance and never cleared, so every value stays until it is
	/// overwritten.
	/// </summary>
	private static DuelDataManager instance_ = null;

	public static DuelDataManager Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = new DuelDataManager();
			}
			return instance_;
		}
	}

	private CachedLoader<Texture> texture_loader_ = new CachedLoader<Texture>();
	/// <summary>
	/// Measured on the realtimeSinceStartup clock, so fever time keeps counting while the game's
	/// time scale is changed.
	/// </summary>
	private float fever_time_end_ = 0f;
	private int voice_chara_id_ = 0;

	/// <summary>
	/// GvG イベントの決闘のときのイベント(通常の決闘は null)
	/// </summary>
	public DuelFestaSettingParameter duel_param { get; set; }

	/// <summary>
	/// 決闘祭のイベント
	/// </summary>
	public DuelFestaSettingParameter festa_param { get; set; }

	public int select_deck_number { get; set; }
	public bool is_deck_change_flg { get; set; }

	/// <summary>
	/// 決闘トップで受け取った自分の決闘情報
	/// </summary>
	public DuelData duel_data { get; private set; }

	public Texture dule_background { get; private set; }
	public Texture gryps_background { get; private set; }
	public Texture phoenix_background { get; private set; }

	public string duel_bg_texture_name
	{
		get { return kDuelBackground; }
	}

	public string gvg_period_outside_text
	{
		get { return "イベント開催期間外です。"; }
	}

	/// <summary>
	/// フィーバータイムの残り秒数(終わると負)
	/// </summary>
	public int fever_time
	{
		// Rounded up, so 0.2 s left reads 1 and 0.5 s past the end reads 0. Before any
		// FeverTimeStart the end is 0, so the value is zero or below.
		get { return Mathf.CeilToInt(fever_time_end_ - Time.realtimeSinceStartup); }
	}

	public void SetDuelData(DuelData in_data)
	{
		duel_data = in_data;
	}

	public void ResetSelectDeckNumbaer()
	{
		select_deck_number = 0;
		is_deck_change_flg = false;
	}

	/// <summary>
	/// フィーバータイムの残り秒数から数え始める
	/// </summary>
	public void FeverTimeStart(int in_limit)
	{
		// For example, a limit of 120 at realtime 30.5 sets the end to 150.5, and fever_time reads
		// 120 right after.
		fever_time_end_ = Time.realtimeSinceStartup + in_limit;
	}

	public void SetBackground(DuelType in_type, Texture in_texture)
	{
		switch (in_type)
		{
			case DuelType.duel:
				dule_background = in_texture;
				break;
			case DuelType.gryps:
				gryps_background = in_texture;
				break;
			case DuelType.phoenix:
				phoenix_background = in_texture;
				break;
		}
	}

	public void LoadBg(Action<Texture> in_callback)
	{
		texture_loader_.Load(kDuelBackground, in_callback);
	}

	/// <summary>
	/// 決闘祭の背景(event_type 1 はグリプス、他はフェニックス)
	/// </summary>
	public void LoadFestaBg(int in_event_type, Action<Texture> in_callback)
	{
		// Only event type 1 picks the griffin background; 0, 2 or any other value picks phoenix.
		texture_loader_.Load(in_event_type == 1 ? "bg_griffin" : "bg_phoenix", in_callback);
	}

	/// <summary>
	/// パートナーのボイスを読み込む(指定がなければホームのパートナー)
	/// </summary>
	public void DuelPartnerVoiceLoad(int in_chara_id = 0)
	{
		voice_chara_id_ = in_chara_id;
		// A character id of 0 means the home partner; if the player has no partner, the id stays
		// 0.
		if (voice_chara_id_ == 0 && GameSystem.instance.user_parameter_.partner_ != null)
		{
			voice_chara_id_ = GameSystem.instance.user_parameter_.partner_.characterId;
		}
		string sheet = VoiceSheet(voice_chara_id_);
		// When the character is not in master data, no sheet is loaded.
		if (sheet != null)
		{
			GameSystem.instance.cri_manager.LoadACB(sheet);
		}
	}

	public void DuelPartnerVoicePlaye(string in_situation)
	{
		// Uses the id that DuelPartnerVoiceLoad stored, which is 0 until that method runs.
		DuelPartnerVoicePlaye(voice_chara_id_, in_situation);
	}

	public void DuelPartnerVoicePlaye(int in_chara_id, string in_situation)
	{
		string sheet = VoiceSheet(in_chara_id);
		if (sheet != null)
		{
			string alpha = GameSystem.instance.master_data_service.masterCharacters[in_chara_id].alphabetName;
			// A situation of "win" plays the cue alphabetName + "_duel_win" from the sheet
			// alphabetName + "_duel_voice".
			GameSystem.instance.cri_manager.PlayVoice(sheet, alpha + "_duel_" + in_situation);
		}
	}

	public UserClass ClassType()
	{
		// Anything but a duelClass of 2 counts as Beginner, including the case where no duel data
		// has been set yet.
		return duel_data != null && duel_data.duelClass == (int)UserClass.Master ? UserClass.Master : UserClass.Beginner;
	}

	/// <summary>
	/// 階級のスプライト名(-1 は自分)
	/// </summary>
	public string ClassName(int in_class = -1)
	{
		// Any negative value, not only -1, falls back to the player's own class.
		if (in_class < 0)
		{
			in_class = (int)ClassType();
		}
		return in_class == (int)UserClass.Master ? "duel_class_master" : "duel_class_beginner";
	}

	/// <summary>
	/// 階級内のランク名(-1 は自分)
	/// </summary>
	public string NowClassRank(int in_class = -1, int in_class_rank = -1)
	{
		if (in_class < 0)
		{
			in_class = (int)ClassType();
		}
		if (in_class_rank < 0)
		{
			// The fallback reads duel_data directly, so it needs SetDuelData to have run first.
			in_class_rank = duel_data.duelClassRank;
		}
		return RankName(in_class, in_class_rank);
	}

	/// <summary>
	/// ビギナーの次のランク名(最後の次はマスターの最下位)
	/// </summary>
	public string NextClassRank()
	{
		MasterDataService master = GameSystem.instance.master_data_service;
		// Looks up the beginner rank one above the current one. When the table has no entry there,
		// the player is at the last beginner rank.
		if (master.masterDuelBeginnerRanks[duel_data.duelClassRank + 1] != null)
		{
			return RankName((int)UserClass.Beginner, duel_data.duelClassRank + 1);
		}
		// Passes the reward-effect table's length as the master rank index.
		return RankName((int)UserClass.Master, master.masterDuelRewardEffects.length);
	}

	/// <summary>
	/// 順位(-1 は自分)、マスターのみ
	/// </summary>
	public string DuelRank(int in_class = -1, int in_rank = -1)
	{
		if (in_class < 0)
		{
			in_class = (int)ClassType();
		}
		if (in_rank < 0)
		{
			in_rank = duel_data.duelRank;
		}
		// Beginners, and any rank of 0 or below, show a dash instead of a number.
		if (in_class != (int)UserClass.Master || in_rank <= 0)
		{
			return "ランク -位";
		}
		return EventDuelRank(in_rank);
	}

	public string EventDuelRank(int in_rank)
	{
		return string.Format("ランク {0}位", in_rank);
	}

	public string RankingPoint(int in_point = -1)
	{
		// A negative point falls back to the player's own duelPoint; for example, 1500 gives
		// "1500pt".
		return string.Format("{0}pt", in_point < 0 ? duel_data.duelPoint : in_point);
	}

	/// <summary>
	/// ビギナーの次のランクまでのポイント
	/// </summary>
	public string NextRankingPoint()
	{
		MasterDuelBeginnerRankData next = GameSystem.instance.master_data_service.masterDuelBeginnerRanks[duel_data.duelClassRank + 1];
		if (next == null)
		{
			return "あと -pt";
		}
		// Clamped at 0. For example, needPoint 300 with 250 points gives "あと 50pt", and a player
		// already past 300 sees 0.
		return string.Format("あと {0}pt", Mathf.Max(next.needPoint - duel_data.duelPoint, 0));
	}

	/// <summary>
	/// 決闘の通信エラー、閉じると決闘トップへ
	/// </summary>
	public void DuelResponsError(ErrorClass in_error)
	{
		GameSystem.instance.loading_indicator.SetActive(false);
		// The callback ignores its flag, so closing the window in any way leads to the duel top.
		GameSystem.instance.error_window.Open(in_error, false, true, (flg) =>
		{
			GameSystem.instance.scene_manager.NextScene(SceneName.DuelTop);
		});
	}

	/// <summary>
	/// 決闘祭の通信エラー、閉じると決闘祭トップへ
	/// </summary>
	public void FestaResponsError(ErrorClass in_error)
	{
		GameSystem.instance.loading_indicator.SetActive(false);
		GameSystem.instance.error_window.Open(in_error, false, true, (flg) =>
		{
			// Passes festa_param to the festa top as the scene's argument.
			GameSystem.instance.scene_manager.NextScene(SceneName.DuelFestaTop, null, festa_param);
		});
	}

	private string RankName(int in_class, int in_class_rank)
	{
		MasterDataService master = GameSystem.instance.master_data_service;
		// Master ranks come from the reward-effect table and beginner ranks from the beginner
		// table. A missing entry shows "-".
		if (in_class == (int)UserClass.Master)
		{
			MasterDuelRewardEffectData effect = master.masterDuelRewardEffects[in_class_rank];
			return effect != null ? effect.rankName : "-";
		}
		MasterDuelBeginnerRankData rank = master.masterDuelBeginnerRanks[in_class_rank];
		return rank != null ? rank.rankName : "-";
	}

	private string VoiceSheet(int in_chara_id)
	{
		MasterCharacterData chara = GameSystem.instance.master_data_service.masterCharacters[in_chara_id];
		// A null sheet tells callers to skip loading or playing.
		return chara == null ? null : chara.alphabetName + "_duel_voice";
	}
}
