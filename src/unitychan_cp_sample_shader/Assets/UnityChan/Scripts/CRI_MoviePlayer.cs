/*
 * Front end over a BaseManaMoviePlayer that adds a completion callback and click-to-skip. Play
 * starts the movie and a coroutine that checks every frame until the status reaches PlayEnd, then
 * fires the callback. A left mouse press while that coroutine runs, with skipping enabled, instead
 * stops the movie and the coroutine and fires the callback. The callback is cleared after it runs,
 * so it fires once per Play.
 */
using UnityEngine;
using System.Collections;


// アスペクト比、解像度の設定、サポートしているコンテナのフォーマット等は
// CriManaLib.unitypackage内の、README/CRI Mana for Unity 概要.pdfを参照してください。 
public class MoviePlayer : MonoBehaviour 
{
    [SerializeField]
    private CRI.BaseManaMoviePlayer player_ = null;

    private Coroutine end_coroutine_ = null;
    private System.Action callback_ = null;

    [SerializeField]
    private bool skip_enable_ = true;

    public CriManaPlayer.Status status { get { return player_.status; } }
    public bool isPause { get { return player_.isPause; } }
    public bool SetFile(string file_path, CriManaPlayer.SetMode mode = CriManaPlayer.SetMode.New)
    {
        return player_.SetFile(file_path, mode);
    }

    public void Prepare() { player_.Prepare(); }
    public void Prepare(bool loop) { player_.Prepare(loop); }
    public void Play(string file_path, System.Action callback = null, bool loop = false , CriManaPlayer.SetMode mode = CriManaPlayer.SetMode.New)
    {
        // Prepare and Play run only when the file was set successfully.
        if (SetFile(file_path, mode)) 
        {
            Prepare(loop);
            Play(callback);
        }
    }

	/// <summary>
	/// A new Play replaces the stored callback and coroutine handle; an earlier coroutine is not
	/// stopped here.
	/// </summary>
	public void Play (System.Action callback = null)
	{
        callback_ = callback;
        player_.Play();

        end_coroutine_ = StartCoroutine( PlayEnd() );
	}

    public void Stop() { player_.Stop(); }
    public void Update()
	{
        // end_coroutine_ is null when no playback is being watched, so clicks before Play or after
        // the end do nothing.
        if (skip_enable_ && Input.GetMouseButtonDown(0) && end_coroutine_ != null) 
        {
            player_.Stop();
            StopCoroutine(end_coroutine_);
            
            if (callback_ != null) 
            {
                callback_();
                callback_ = null;
            }
        }
	}

    public void SetScreenDepth(int depth) {  player_.SetScreenDepth(depth); }
	public void SetReverse (bool height, bool width)
	{
        player_.SetReverse(height, width);
	}

    IEnumerator PlayEnd()
    {
        while (player_.status != CriManaPlayer.Status.PlayEnd) yield return null;

        // Clearing the handle before the callback stops Update from treating later clicks as
        // skips.
        end_coroutine_ = null;

        if (callback_ != null)
        {
            callback_();
            callback_ = null;
        }
    }

    public bool skip_enable
    {
        get { return skip_enable_; }
        set { skip_enable_ = value; }
    }
}
