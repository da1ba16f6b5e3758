/*
 * Turns one boss icon into its cleared form: _Off is shown and scaled to full size over 0.12 s,
 * and _On is hidden only after that tween ends.
 */
using UnityEngine;

namespace Quest
{
    public class QuestClearSubBossItem : MonoBehaviour
    {   /* ボス陣地の画像アイテム */
        [SerializeField]
        private GameObject _On;     //　ボス画像
        [SerializeField]
        private GameObject _Off;    //　ボスいない画像

        /* ボスを倒したタイミングで出す演出 */
        public void Crush()
        {
            /* ボスいない画像を表示 */
            _Off.SetActive( true );

            /* サイズアップ */
            LeanTween.scale( _Off, Vector3.one, 0.12f )
                .setOnComplete( () =>
                {
                    _On.SetActive( false );
                });
        }
    }
}
