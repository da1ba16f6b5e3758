/*
 * Shows a CRI Mana movie on an NGUI UITexture. Awake gives the widget a one-pixel white
 * placeholder texture. Prepare resizes that texture, swaps the widget's material for the player's
 * movie material and sizes the widget to screenWidth × screenHeight. OnDestroy frees the
 * placeholder. Prepare depends on Awake having set screen and screen_tex.
 */
using UnityEngine;

namespace CRI
{
    [RequireComponent(typeof(UITexture))]
    public class NGUIManaMoviePlayer : BaseManaMoviePlayer
    {
        UITexture       screen;     //!< 映像を表示するテクスチャGameObject
        Texture2D       screen_tex;


        [SerializeField]
        int             screenWidth = 100; //!< 映像を表示するテクスチャの横幅

        [SerializeField]
        int             screenHeight = 100; //!< 映像を表示するテクスチャの縦幅

        /**
         * @brief プレイヤーのセットアップ
         */
        public override void Prepare( bool loop )
        {
            base.Prepare( loop );

            // 再生に必要なGameObjetの設定
            screen_tex.Resize( screenWidth, screenHeight );
            // From here on the widget draws with the movie material instead of the placeholder.
            screen.material = player.movieMaterial;
            screen.SetDimensions( screenWidth, screenHeight );
        }

        /**
         * @brief 映像の描画優先度を設定
         */
        public override void SetScreenDepth( int depth )
        {
            screen.depth = depth;
        }




        #region Monobehaviour methods

        protected override void Awake()
        {
            base.Awake();

            // Single white pixel, ARGB32, no mipmaps.
            screen_tex = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
            screen_tex.SetPixel( 0, 0, Color.white );
            screen_tex.Apply();

            screen = GetComponent<UITexture>();
            screen.mainTexture = screen_tex;
            // Sizes the widget from the one-pixel texture until Prepare sets its real dimensions.
            screen.MakePixelPerfect();
        }

        void Update()
        {
            if (CriManaPlayer.Status.Playing == status)
            {
                // The two writes leave depth unchanged; they run only on frames when status is
                // Playing.
                ++screen.depth;
                --screen.depth;
            }
        }

        void OnDestroy()
        {
            // A texture created in code is not freed along with its GameObject, so it is destroyed
            // here.
            Object.Destroy( screen_tex );
            screen_tex = null;
        }
        #endregion
    }
}
