/*
 * Drives the adventure scene around AdventureSystem. Start launches a coroutine that shows the
 * loading indicator, waits until the system's Lua state is ready, loads the script and fades in,
 * and it also subscribes to the system's end event. When the script finishes, OnEnd unsubscribes
 * and, if a next scene was booked, stops the BGM and switches scenes, passing on any parameter the
 * scene manager still holds.
 */
using System.Collections;
using UnityEngine;

namespace Adventure
{
    public class AdventureScene : MonoBehaviour
    {
        //=========================================
        // MonoBehaviourメソッド
        //=========================================
        private void Start()
        {
            StartCoroutine( InitializeCoroutine() );

            if( adventure_system_ ) {
                adventure_system_.on_end += OnEnd;
            }
        }

        //=========================================
        // コールバック
        //=========================================
        private void OnEnd()
        {
            //コールバック登録解除
            adventure_system_.on_end -= OnEnd;

            //シーン切り替えが予約されてるかどうか
            if( adventure_system_.next_scene_name >= 0 ) {
                // Only a scene value of zero or more counts as booked, and the booking is cleared
                // after the switch so a later end does not switch again.
                object obj = null;
                // The parameter is fetched only when ParamCheck returns false; otherwise null goes
                // to NextScene.
                if( !GameSystem.instance.scene_manager.ParamCheck() ) {
                    obj = GameSystem.instance.scene_manager.GetParameter<object>();
                }
                GameSystem.instance.cri_manager.StopBGM( 0 );
                GameSystem.instance.scene_manager.NextScene( adventure_system_.next_scene_name, null, obj ); //シーン切り替え
                adventure_system_.next_scene_name = SceneName.UNDEFINED;    //予約したシーンを消去
            }
        }

        //=========================================
        // 非公開メソッド
        //=========================================
        //初期化
        private IEnumerator InitializeCoroutine()
        {
            // Started alongside the wait below rather than awaited, so the indicator timer runs
            // for two seconds however quickly loading finishes.
            StartCoroutine( _loadAnimation() );

            //InitializeまたはTestの初期化を待つ
            yield return new WaitWhile( ()=>!adventure_system_.initialized );

            //スクリプトをロードする
            yield return adventure_system_.LoadScript();

            //フェードイン
            GameSystem.instance.fade_controller.FadeIn();
        }

        //ロード中アニメ
        private IEnumerator _loadAnimation()
        {
            GameSystem.instance.loading_indicator.SetActive( true );
            yield return new WaitForSeconds( 2.0f );
            GameSystem.instance.loading_indicator.SetActive( false );
        }

        //=========================================
        // メンバー変数
        //=========================================
        [SerializeField] private AdventureSystem    adventure_system_;
    }
}
