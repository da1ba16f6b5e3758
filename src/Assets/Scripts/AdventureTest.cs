/*
 * Test harness for AdventureSystem. Awake builds the static adventure data from a serialized
 * TextAsset. Once the Lua state is ready, test mode registers and runs the asset's bytes directly,
 * while normal mode fetches the script by name through the retrying loader.
 */
using System.Collections;
using UnityEngine;

namespace Adventure
{
    public class AdventureTest : MonoBehaviour
    {
        //=========================================
        // メンバー変数
        //=========================================
        [SerializeField] private TextAsset          script_;                //テスト用スクリプト
        public bool                                 test_ = false;          //テスト状態かどうか
        [SerializeField] private AdventureSystem    adventure_system_;

        //=========================================
        // MonoBehaviourメソッド
        //=========================================
        private void Awake()
        {
            // Awake runs before any Start, so the data is in place before AdventureSystem.Start
            // begins the Lua setup that reads it.
            AdventureData  data      = new AdventureData();

            data.is_test        = test_;
            data.script_name    = script_.name;

            AdventureSystem.adventure_data = data;
        }

        private void Start()
        {
            StartCoroutine( InitializeCoroutine() );
        }

        //=========================================
        // 非公開メソッド
        //=========================================
        //初期化
        private IEnumerator InitializeCoroutine()
        {
            //初期化を待つ
            yield return new WaitWhile( ()=>!adventure_system_.initialized );
            
            //テスト状態の場合はすぐにコールバックを呼び出す
            if( test_ ) {
                // Skips the fetch, the success and error callbacks and the retry popup; a failure
                // here is only logged.
                adventure_system_.LoadScript( script_.bytes, script_.name );
            //通常状態の場合はスクリプトを指定してスクリプトのロードをする
            } else {
                yield return adventure_system_.LoadScript();
            }
        }
    }
}
