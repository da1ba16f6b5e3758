// Stand-in for CRIWARE CriAtomSource and CriAtomExPlayer: plays nothing; a cue counts as playing for its length (from the cue sheet's data) and then as ended.
using UnityEngine;

public class CriAtomExPlayer
{
	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
		Error,
	}

	private bool playing_;
	private bool loop_;
	private float end_time_;

	internal void Start(string cue_sheet, string cue_name, bool loop)
	{
		long length = 0;
		CriAtomCueSheet sheet = CriAtom.GetCueSheet(cue_sheet);
		if (sheet != null)
		{
			foreach (CriAtomEx.CueInfo cue_info in sheet.acb.GetCueInfoList())
			{
				if (cue_info.name == cue_name)
				{
					length = cue_info.length;
				}
			}
		}
		playing_ = true;
		loop_ = loop;
		end_time_ = Time.time + length / 1000f;
	}

	internal void Stop()
	{
		playing_ = false;
	}

	public Status GetStatus()
	{
		if (!playing_)
		{
			return Status.Stop;
		}
		if (!loop_ && Time.time >= end_time_)
		{
			return Status.PlayEnd;
		}
		return Status.Playing;
	}
}

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Prep,
		Playing,
		PlayEnd,
		Error,
	}

	public string cueSheet = string.Empty;
	public string cueName = string.Empty;
	public float volume = 1f;
	public bool loop;

	private CriAtomExPlayer player_;

	public CriAtomExPlayer player
	{
		get
		{
			if (player_ == null)
			{
				player_ = new CriAtomExPlayer();
			}
			return player_;
		}
	}

	public Status status
	{
		get { return (Status)player.GetStatus(); }
	}

	/// <summary>
	/// This stub plays no sound and ignores volume; CRIWARE's CriAtomSource plays the cue audibly.
	/// </summary>
	public void Play()
	{
		player.Start(cueSheet, cueName, loop);
	}

	public void Stop()
	{
		player.Stop();
	}
}
