// Stand-in for CRIWARE Sofdec CriManaPlayer (old Mana API): movie middleware, a device; it shows nothing and reports a movie as ended as soon as it plays (a looped one plays on).
using UnityEngine;

public class CriManaPlayer : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Ready,
		Playing,
		PlayEnd,
	}

	public enum SetMode
	{
		New,
	}

	public bool loop;
	public bool flipTopBottom;
	public bool flipLeftRight;

	private Status status_ = Status.Stop;
	private string file_ = string.Empty;

	/// <summary>
	/// 動画の描画先 (描画しないので無い)
	/// </summary>
	public Material movieMaterial
	{
		get { return null; }
	}

	public Status status
	{
		get { return GetStatus(); }
	}

	public bool SetFile(object binder, string path, SetMode mode)
	{
		file_ = path;
		status_ = Status.Stop;
		return !string.IsNullOrEmpty(path);
	}

	public void Prepare()
	{
		status_ = Status.Ready;
	}

	public void Play()
	{
		Debug.Log("CriManaPlayer: movie " + file_ + " (not shown)");
		status_ = loop ? Status.Playing : Status.PlayEnd;
	}

	public void Stop()
	{
		status_ = Status.Stop;
	}

	public bool IsPaused()
	{
		return false;
	}

	public Status GetStatus()
	{
		return status_;
	}
}
