/*
 * Wraps a CriManaPlayer on the same GameObject, with calls usually made in the order SetFile,
 * Prepare, Play. SetFile turns file names into paths under local storage through the download
 * manager. Awake caches the player, so every call here needs Awake to have run. Start plays
 * file_name automatically when isStartOnPlay is set and SetFile succeeds. Prepare(bool) stores the
 * loop flag, so the parameterless Prepare reuses it.
 */
using UnityEngine;

namespace CRI
{
    [RequireComponent(typeof(CriManaPlayer))]
    public class BaseManaMoviePlayer : MonoBehaviour 
    {
        protected CriManaPlayer player;
        [SerializeField] protected bool isStartOnPlay = false;
        [SerializeField] protected bool isLoop = false;
        [SerializeField] protected string file_name;

        public CriManaPlayer.Status status{ get { return player.GetStatus(); } }
        public bool isPause { get { return player.IsPaused(); } }
        public bool SetFile(string file_path, CriManaPlayer.SetMode mode = CriManaPlayer.SetMode.New) 
        {
            ResourceData data = new ResourceData();
            data.name = file_path;
            // The file path goes into a ResourceData only as its name; the final path is the
            // storage root, a slash, then whatever CreatePath builds.
            string path = LocalStorage.kStoragePath + "/" + GameSystem.instance.download_manager.CreatePath(data);
            return player.SetFile(null, path, mode);
        }

        public void Prepare() { Prepare(isLoop); }
        /// <summary>
        /// The loop flag is applied to the player after its Prepare call.
        /// </summary>
        public virtual void Prepare(bool loop)
        {
            isLoop = loop;
            player.Prepare();
            player.loop = isLoop;
        }

        public void Play() { player.Play(); }
        /// <summary>
        /// SetFile's result is not checked, so Prepare and Play still run when setting the file
        /// fails.
        /// </summary>
        public void Play(string file_path, bool loop=false, CriManaPlayer.SetMode mode = CriManaPlayer.SetMode.New)
        {
            SetFile(file_path, mode);
            Prepare(loop);
            Play();
        }

        public void Stop() { player.Stop(); }
        /// <summary>
        /// Does nothing here; subclasses can override it.
        /// </summary>
        public virtual void SetScreenDepth(int depth) { }
        public void SetReverse(bool height, bool width) 
        {
            player.flipTopBottom = height;
            player.flipLeftRight = width;
        }

        protected virtual void Awake()
        {
            player = GetComponent<CriManaPlayer>();
        }

        void Start()
        {
            if (isStartOnPlay) 
            {
                if (SetFile(file_name))
                {
                    Prepare();
                    Play();
                }
            }
        }
    }
}
