/*
 * Plays BGM, sound effects and voice through a pool of CriAtomSource components added to this
 * object, with one volume per kind read from PlayerPrefs in Init. Play picks a source that is not
 * sounding, is not the current BGM or voice and has no pending track, or adds a new one. PlayBGM
 * and PlayVoice keep one current source each and register a Track. Update runs each track's on_end
 * once its source stops, drops silent SE sources and ends a fading BGM when its time comes. A cue
 * sheet must be loaded with LoadACB before its cues play.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CRIのサウンド管理 (BGM・SE・ボイス)
/// </summary>
public class CRIManager : MonoBehaviour
{
	/// <summary>
	/// 起動時から読んでおく共通のキューシート
	/// </summary>
	private static readonly string[] kCommonSheets = { "common_se", "main_bgm" };

	/// <summary>
	/// 終わりを待つ再生
	/// </summary>
	private class Track
	{
		/// <summary>
		/// on_end may be null; the track still keeps its source out of reuse until the source
		/// stops.
		/// </summary>
		public CriAtomSource source;
		public System.Action on_end;
	}

	/// <summary>
	/// Every source ever added stays here and is reused; none is removed.
	/// </summary>
	private List<CriAtomSource> sources_ = new List<CriAtomSource>();
	/// <summary>
	/// Lists SE sources for SetSEVolume and StopSE; Update drops the ones that have stopped.
	/// </summary>
	private List<CriAtomSource> se_sources_ = new List<CriAtomSource>();
	private List<Track> tracks_ = new List<Track>();

	private CriAtomSource bgm_source_;
	private CriAtomSource voice_source_;
	private float voice_start_time_;
	/// <summary>
	/// A negative value means no delayed stop is pending. StopBGM sets a Time.time deadline, and
	/// StopBGMNow resets it to -1.
	/// </summary>
	private float bgm_stop_time_ = -1f;

	private float bgm_volume_ = 1f;
	private float se_volume_ = 1f;
	private float voice_volume_ = 1f;

	/// <summary>
	/// 次のメッセージのボイスが読み込まれているか
	/// </summary>
	public bool isVoiceLoad { get; set; }

	/// <summary>
	/// 設定されているボイスのキューシート名
	/// </summary>
	public string currentSheetName { get; private set; } = string.Empty;

	/// <summary>
	/// 設定されているボイスのキュー名
	/// </summary>
	public string currentCueName { get; private set; } = string.Empty;

	/// <summary>
	/// 初期化。音量をオプションから読み、共通のキューシートを読み込む
	/// </summary>
	public void Init()
	{
		// Option keys that were never saved give full volume, 1.
		SetBGMVolume(PlayerPrefs.GetFloat("option_bgm_volume", 1f));
		SetSEVolume(PlayerPrefs.GetFloat("option_se_volume", 1f));
		SetVoiceVolume(PlayerPrefs.GetFloat("option_voice_volume", 1f));
		foreach (string sheet_name in kCommonSheets)
		{
			LoadACB(sheet_name);
		}
	}

	public void LoadACB(string sheet_name)
	{
		// A sheet that is already registered is not added again, so repeated calls add nothing.
		if (CriAtom.GetCueSheet(sheet_name) == null)
		{
			CriAtom.AddCueSheet(sheet_name, sheet_name + ".acb", sheet_name + ".awb");
		}
	}

	public void UnloadACB(string sheet_name)
	{
		CriAtom.RemoveCueSheet(sheet_name);
	}

	/// <summary>
	/// キューシートのキュー一覧
	/// </summary>
	public List<CriAtomEx.CueInfo> GetCueInfoList(string sheet_name)
	{
		CriAtomCueSheet cue_sheet = CriAtom.GetCueSheet(sheet_name);
		if (cue_sheet == null)
		{
			return new List<CriAtomEx.CueInfo>();
		}
		return new List<CriAtomEx.CueInfo>(cue_sheet.acb.GetCueInfoList());
	}

	/// <summary>
	/// BGM再生。前のBGMは止める。on_end はBGMが止まったときに呼ばれる
	/// </summary>
	public bool PlayBGM(string sheet_name, string cue_name, System.Action on_end = null, int fade_time = 0)
	{
		// The new source starts before the old BGM stops. If the sheet is not loaded, the old BGM
		// keeps playing and false is returned.
		CriAtomSource source = Play(sheet_name, cue_name, bgm_volume_, true);
		if (source == null)
		{
			return false;
		}
		StopBGMNow();
		bgm_source_ = source;
		// StopBGMNow leaves this track in place, so on_end also runs once a stopped BGM source
		// stops sounding.
		AddTrack(source, on_end);
		return true;
	}

	/// <summary>
	/// BGM停止。fade_time(ミリ秒)後に止まる
	/// </summary>
	public void StopBGM(int fade_time = 0)
	{
		if (fade_time > 0 && bgm_source_ != null)
		{
			// fade_time is in milliseconds, so 500 stops the BGM half a second later. A PlayBGM
			// before then clears the deadline through StopBGMNow.
			bgm_stop_time_ = Time.time + fade_time / 1000f;
			return;
		}
		StopBGMNow();
	}

	public CriAtomSource PlaySE(string sheet_name, string cue_name, string awb_name = null, bool loop = false, int fade_time = 0)
	{
		CriAtomSource source = Play(sheet_name, cue_name, se_volume_, loop);
		if (source != null)
		{
			se_sources_.Add(source);
		}
		return source;
	}

	/// <summary>
	/// SE停止。source を省くと全てのSE
	/// </summary>
	public void StopSE(CriAtomSource source = null)
	{
		// The loop goes over a copy because matching entries are removed from the list inside it.
		foreach (CriAtomSource se_source in se_sources_.ToArray())
		{
			if (source == null || se_source == source)
			{
				se_source.Stop();
				se_sources_.Remove(se_source);
			}
		}
	}

	/// <summary>
	/// ボイス再生。前のボイスは止める。on_end はボイスが最後まで再生されたときに呼ばれる
	/// </summary>
	public CriAtomSource PlayVoice(string sheet_name, string cue_name, System.Action on_end = null, bool loop = false)
	{
		CriAtomSource source = Play(sheet_name, cue_name, voice_volume_, loop);
		if (source == null)
		{
			return null;
		}
		// StopVoice removes the old voice's track, so its on_end does not run. The new source is
		// never the old voice, because Play skips voice_source_.
		StopVoice();
		voice_source_ = source;
		voice_start_time_ = Time.time;
		AddTrack(source, on_end);
		return source;
	}

	/// <summary>
	/// ボイス停止。source を省くと再生中のボイス。on_stop は止めたときに呼ばれる
	/// </summary>
	public void StopVoice(CriAtomSource source = null, int fade_time = 0, System.Action on_stop = null)
	{
		if (source == null)
		{
			source = voice_source_;
		}
		if (source != null)
		{
			// Removing the track before stopping keeps on_end from firing for a voice that was cut
			// off. on_stop runs even when no voice was playing.
			tracks_.RemoveAll(track => track.source == source);
			source.Stop();
			if (source == voice_source_)
			{
				voice_source_ = null;
			}
		}
		if (on_stop != null)
		{
			on_stop();
		}
	}

	/// <summary>
	/// 次のメッセージのボイスを設定する
	/// </summary>
	public void SetVoiceData(string sheet_name, string cue_name, bool is_load = false)
	{
		// Only records the names; nothing is loaded or played here.
		currentSheetName = sheet_name;
		currentCueName = cue_name;
		isVoiceLoad = is_load;
	}

	/// <summary>
	/// 設定されているボイスの長さ(秒)
	/// </summary>
	public float GetVoicePlayTime()
	{
		return GetCueLength(currentSheetName, currentCueName);
	}

	/// <summary>
	/// 再生中のボイスが終わるまでの時間(秒)
	/// </summary>
	public float GetVoiceEndPlayTime(bool is_end = false)
	{
		if (voice_source_ == null || !IsSounding(voice_source_))
		{
			return 0f;
		}
		// The result is the cue length minus the time since PlayVoice: a 3 s cue started 1 s ago
		// gives 2, and the value never goes below 0.
		float rest = GetCueLength(voice_source_.cueSheet, voice_source_.cueName) - (Time.time - voice_start_time_);
		return rest > 0f ? rest : 0f;
	}

	public void SetBGMVolume(float volume)
	{
		bgm_volume_ = volume;
		if (bgm_source_ != null)
		{
			bgm_source_.volume = volume;
		}
	}

	public void SetSEVolume(float volume)
	{
		se_volume_ = volume;
		// Changes the volume only of the SEs in the list now; later SEs take se_volume_ in Play.
		foreach (CriAtomSource source in se_sources_)
		{
			source.volume = volume;
		}
	}

	public void SetVoiceVolume(float volume)
	{
		voice_volume_ = volume;
		if (voice_source_ != null)
		{
			voice_source_.volume = volume;
		}
	}

	/// <summary>
	/// フェード後のBGM停止と、終わった再生のコールバック
	/// </summary>
	private void Update()
	{
		if (bgm_stop_time_ >= 0f && Time.time >= bgm_stop_time_)
		{
			StopBGMNow();
		}
		// Silent SE sources leave the list here, so StopSE and SetSEVolume only see sources that
		// are still playing or preparing.
		se_sources_.RemoveAll(source => !IsSounding(source));
		foreach (Track track in tracks_.ToArray())
		{
			// Requiring Remove to succeed means each on_end runs once, and a track that an earlier
			// callback removed from tracks_ is skipped.
			if (!IsSounding(track.source) && tracks_.Remove(track) && track.on_end != null)
			{
				track.on_end();
			}
		}
	}

	private void StopBGMNow()
	{
		bgm_stop_time_ = -1f;
		if (bgm_source_ != null)
		{
			bgm_source_.Stop();
			bgm_source_ = null;
		}
	}

	/// <summary>
	/// 再生中か、再生の準備中か
	/// </summary>
	private static bool IsSounding(CriAtomSource source)
	{
		// Prep counts as sounding, so a source just told to Play is neither handed out again nor
		// treated as ended before it starts.
		return source.status == CriAtomSource.Status.Playing || source.status == CriAtomSource.Status.Prep;
	}

	private void AddTrack(CriAtomSource source, System.Action on_end)
	{
		Track track = new Track();
		track.source = source;
		track.on_end = on_end;
		tracks_.Add(track);
	}

	/// <summary>
	/// 空いているソースで再生する。キューシートが読まれていなければ再生しない
	/// </summary>
	private CriAtomSource Play(string sheet_name, string cue_name, float volume, bool loop)
	{
		if (CriAtom.GetCueSheet(sheet_name) == null)
		{
			Debug.LogWarning("CRIManager: cue sheet " + sheet_name + " is not loaded (" + cue_name + ")");
			return null;
		}
		CriAtomSource source = sources_.Find(free => !IsSounding(free) && free != bgm_source_ && free != voice_source_ && !tracks_.Exists(track => track.source == free));
		if (source == null)
		{
			source = gameObject.AddComponent<CriAtomSource>();
			sources_.Add(source);
		}
		source.cueSheet = sheet_name;
		source.cueName = cue_name;
		source.volume = volume;
		source.loop = loop;
		source.Play();
		return source;
	}

	private float GetCueLength(string sheet_name, string cue_name)
	{
		foreach (CriAtomEx.CueInfo cue_info in GetCueInfoList(sheet_name))
		{
			if (cue_info.name == cue_name)
			{
				// The cue length is read as milliseconds, so 2500 becomes 2.5 s. An unknown cue or
				// unloaded sheet gives 0.
				return cue_info.length / 1000f;
			}
		}
		return 0f;
	}
}
