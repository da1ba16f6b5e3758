/*
 * Runs an adventure script in Lua and ties it to the scene's UI controllers. Start begins a
 * LuaStateInitializer with two root scripts. During that setup RequireAdventureClass registers the
 * bindings, exposes this object to Lua as the global AdventureSystem and wires the message, fade,
 * log and choice UI from the static adventure_data; OnLuaInitialized then keeps the state and the
 * Adventure.ResumeScript function. LoadScript fetches the script text by
 * adventure_data.script_name, retrying after an error popup, and hands the compiled chunk to
 * Adventure.SetScript before enabling the component. Each Update resumes the script with the
 * frame's delta time until it reports it has stopped, after which the end event fires once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UniLua;
using UniLuaHelper;
using System;
using static WebClient.API.titleHomeRespons.Loginbonus;

namespace Adventure
{
    public class AdventureSystem : MonoBehaviour
    {
        //=========================================
        // メンバー変数
        //=========================================
        public bool is_play_bgm_ = false;           //BGMを再生しているかどうか
        [SerializeField] private MessageCtrl        message_ctrl_;
        [SerializeField] private BgCtrl             bg_ctrl_;
        [SerializeField] private QuestCharacterCtrl character_ctrl_;
        [SerializeField] private DirectionCtrl      direction_ctrl_;
        [SerializeField] private StrokeCtrl         stroke_ctrl_;
        [SerializeField] private LoginCtl login_ctrl_;
        [SerializeField] public Camera              camera_3d_;
        [SerializeField] public Camera              camera_bg_;
        [SerializeField] public Camera              camera_ui_;
        [SerializeField] public Transform           ui_root_;

        private bool                    initializing_       = false;    //LuaStateの初期化をしているかどうか
        private bool                    initialized_        = false;    //LuaStateの初期化が完了しているかどうか
        /// <summary>
        /// Subscribers added through on_end; OnEnd invokes them at most once per instance and then
        /// drops them all.
        /// </summary>
        private Action                  on_end_event_       = null;
        private SceneName               next_scene_name_    = SceneName.UNDEFINED;
        private LuaState                lua_                = null;     //LuaState
        private LuaFunction             script_resume_      = null;     //スクリプトメソッド
        private LuaStateInitializer     lua_state_initializer_ = null;  //LuaStateの初期化処理クラス
        /// <summary>
        /// Never reset, so it keeps the end event from firing twice even if another script is
        /// loaded later.
        /// </summary>
        private bool                    on_end_called_      = false;    //終了処理を呼び出したかどうか
        /// <summary>
        /// Static so it can be set before this component starts, as AdventureTest does in Awake;
        /// RequireAdventureClass and the loaders read it, so it must be set before the Lua setup
        /// step runs.
        /// </summary>
        private static AdventureData    adventure_data_  = null;     //冒険パートシステムのデータ
        /// <summary>
        /// script_is_running_ follows the Lua resume result in Update; script_is_loaded_ becomes
        /// true once Adventure.SetScript succeeds and is cleared again by OnEnd.
        /// </summary>
        private bool                    script_is_running_  = false;    //スクリプト実行中かどうか
        private bool                    script_is_loaded_   = false;    //スクリプトがロードされているかどうか
        private Action                  success_event_      = null;
        private Action                  error_event_        = null;
        /// <summary>
        /// Shared between the LoadScript coroutine and its callbacks: is_loaded_ marks that either
        /// callback has run, is_error_ that the error one did and another attempt is needed.
        /// </summary>
        private bool                    is_loaded_          = false;
        private bool                    is_error_           = false;

		// アドベンチャー中のキャラクター情報
		private List<CharaController>	chara_list_			= new List<CharaController>();

        //メッセージ関係
        [NonSerialized] public MessageObj           message_obj_;           //メッセージUIのオブジェクト（MessageCtrlから取得したのを直接入れておく）
        [NonSerialized] public MessageUpperUI       message_upper_ui_;
        [NonSerialized] public FadeController       fade_controller_;       //FadeController（MessageCtrlから取得したのを直接入れておく）
        [NonSerialized] public MessageLog           message_log_;           //ログ画面のオブジェクト（MessageCtrlから取得したのを直接入れておく）
        [NonSerialized] public MessageChoice        message_choice_;        //選択肢画面のオブジェクト（MessageCtrlから取得したのを直接入れておく）

        //メッセージデータローダー
        [NonSerialized] public MessageDataLoader    message_data_loader_;

        //=========================================
        // イベント
        //=========================================
        //最後にコールするコールバック
        //スクリプトが終了したタイミングで呼び出しています
        public event Action on_end {
            add { on_end_event_ += value; }
            remove { on_end_event_ -= value; }
        }

        public static AdventureData  adventure_data { get { return adventure_data_; } set { adventure_data_ = value; } }     //冒険パートシステムのデータ
        //get,set
        public SceneName             next_scene_name { get { return next_scene_name_; } set { next_scene_name_ = value; } }

        public BgCtrl               bg_ctrl { get { return bg_ctrl_; } }                   //背景UIオブジェクト
        public MessageCtrl          message_ctrl { get { return message_ctrl_; } }          //会話UIオブジェクト
        public DirectionCtrl        direction_ctrl { get { return direction_ctrl_; } }      //演出関連
        public StrokeCtrl           stroke_ctrl { get { return stroke_ctrl_; } }            //全画面タッチUI
        public QuestCharacterCtrl   character_ctrl { get { return character_ctrl_; } }       //キャラコントローラ

		public List<CharaController> chara_list { get { return chara_list_; } }

        //初期化が完了しているかどうか
        //trueのタイミングでLoadScript()を呼び出します
        public bool initialized { get { return initialized_; } }

        //LuaStateの初期化
        public WaitWhile Initialize()
        {
            // A second call while setup is still under way starts no new initializer and just
            // returns another wait on the same flag.
            if( !initializing_ ) {
                this.initializing_ = true;

                //スクリプトのパス
                string[] pathes = {
                    "LuaRoot/Root.lua",
                    "LuaRoot/Adventure/Root.lua",
                };

                //LuaState初期化クラスでLuaStateを初期化する
                this.lua_state_initializer_ = LuaStateInitializer.Start( this.gameObject, RequireAdventureClass, pathes, OnLuaInitialized );
            }

            // Callers can yield on the result; it completes once OnLuaInitialized sets
            // initialized_.
            return new WaitWhile( ()=>!this.initialized_ );
        }

        /// <summary>
        /// Repeats the callback-based load until an attempt ends without error. On failure the
        /// error callback runs only after the user presses OK on the error popup, and the extra
        /// wait for the popup to close keeps the next attempt from starting while it is still
        /// shown. There is no retry limit.
        /// </summary>
        public IEnumerator LoadScript()
        {
            GameSystem.instance.loading_indicator.SetActive( true );
            do
            {
                is_loaded_ = false;
                is_error_ = false;

                LoadScript(() => {
                    is_loaded_ = true;
                }, 
                () =>{
                    is_loaded_ = true;
                    is_error_ = true;
                });

                yield return new WaitWhile( ()=>!is_loaded_ );
                yield return new WaitWhile(() => GameSystem.instance.common_popup_window.IsOpen);
            } while (is_error_);
            GameSystem.instance.loading_indicator.SetActive( false );
        }

        //スクリプトをロード
        //指定したスクリプトを取得して、スクリプトの登録とスクリプトの実行まで行います
        //Initialize()をしてから呼び出してください、初期化が終わっていない時に呼び出してもエラーが発生します
        public void LoadScript( Action in_success_event, Action in_error_event )
        {
            // Only the latest pair of callbacks is kept, so overlapping loads report through
            // whichever pair was set last.
            this.success_event_ = in_success_event;
            this.error_event_ = in_error_event;
            
            //スクリプトを取得してロードする
            GameSystem.instance.commondata_loader.Load( adventure_data_.script_name, loadEndCallback );
        }

        //ロード終了時に呼び出されるコールバック
        private void loadEndCallback( string in_text )
        {
            // A null text is taken as a failed fetch; the error callback runs only after the
            // popup's OK, which in the coroutine above starts another attempt.
            if( in_text == null ) {
                Debug.LogError( "load script error:" + adventure_data_.script_name );
                AdventureUtility.OpenErrorPopup (ui_root_, 
                    adventure_data_.script_name, 
                    "ファイルのロードに失敗しました。\nリロードします。", 
                    () => {
                        error_event_.Invoke();
                });
                return;
            }

            //文字列をBytesに変換
            byte[] bytes = Encoding.UTF8.GetBytes( in_text );

            //スクリプトの登録
            LoadScript( bytes, adventure_data_.script_name );
            // The byte loader returns nothing and sets this flag only when Adventure.SetScript
            // succeeds, so a compile error, a SetScript error or an exception is detected here
            // through the flag.
            if( !script_is_loaded_ ) {
                AdventureUtility.OpenErrorPopup (ui_root_, 
                    adventure_data_.script_name, 
                    "ファイルのロードに失敗しました。\nリロードします。", 
                    () => {
                        error_event_.Invoke();
                });
                return;
            }
            // Success is reported only after the script has been registered and RunScript has
            // enabled updates.
            if( success_event_ != null ) {
                success_event_.Invoke();
            }
        }

        //スクリプトをロードして実行する
        public void LoadScript( byte[] bytes, string url )
        {
            // The stack indices below assume the Lua stack is empty on entry: index 1 becomes the
            // new table and index 2 the loaded chunk.
            ILuaState lua = this.lua_.lua_state;

            try {
                //Upvalue分の空テーブルを作成しておく（この1つは_ENV用）
                lua.NewTable();

                //スクリプトをロードしてスクリプトをFunctionとしてスタックに積んでおく
                var bytesLoadInfo = new BytesLoadInfo( bytes );
                // Mode "bt" accepts both binary and text chunks, and url serves as the chunk name
                // in Lua error messages.
                ThreadStatus ret = lua.Load( bytesLoadInfo, url, "bt" );
                if( ret == ThreadStatus.LUA_OK ) {
                    //loadが成功した場合、チャンクはスタックトップに積まれている

                    //スクリプトの_ENVに1つ目のUpvalueの内容（空のテーブル）を設定する
                    lua.PushValue( 1 );
                    // The copy of the table becomes the chunk's first upvalue, which for a main
                    // chunk is _ENV, so the script's globals land in this table rather than the
                    // global table. SetUpvalue pops the copy on success; on failure it is popped
                    // here so the layout stays [table, chunk].
                    if( lua.SetUpvalue( 2, 1 ) == null ) {   //_ENVにはUpvalueの1つ目が設定される
                        //_ENVの置き換えに失敗したので空テーブルを捨てる
                        lua.Pop( 1 );
                    }

                    //Adventure.SetScript関数を実行して登録する
                    lua.GetGlobal( "Adventure" );
                    // Rearranges the stack: [table, chunk] becomes [table, chunk, Adventure,
                    // SetScript], then [table, chunk, SetScript] after Remove(3), [table,
                    // SetScript, chunk] after moving the chunk up, and [SetScript, chunk, table]
                    // after moving the table up.
                    lua.GetField( 3, "SetScript" );
                    lua.Remove( 3 );
                    lua.PushValue( 2 );             //スクリプトの_ENVを上げる
                    lua.Remove( 2 );                    
                    lua.PushValue( 1 );             //スクリプトを上げる
                    lua.Remove( 1 );

                    // Calls SetScript(chunk, table) keeping no results; on error only the message
                    // is left on the stack, which is why it is read from index 1.
                    ThreadStatus ret2 = lua.PCall( 2, 0, 0 );
                    if( ret2 == ThreadStatus.LUA_OK ) {
                        //Adventure.SetScriptが成功した

                        script_is_loaded_ = true;

                        // RunScript enables the component, so Unity starts calling Update and the
                        // script is resumed from the next frame.
                        RunScript(); //スクリプト実行開始

                    } else {
                        //Adventure.SetScriptが失敗
                        string msg = lua.ToString( 1 );
                        Debug.LogError( msg );  //エラーを表示する

                        // Clearing the stack keeps the empty-stack assumption true for the next
                        // load.
                        lua.SetTop( 0 );    //スタックを解放する
                    }
                } else {
                    //load失敗
                    string msg = lua.ToString( -1 );
                    Debug.LogError( msg );  //エラーを表示する

                    lua.SetTop( 0 );    //スタックを解放する
                }
            } catch( Exception e ) {
                // An exception can leave values at any depth, so the stack is reset the same way.
                lua.SetTop( 0 ); //スタックを解放する

                Debug.LogError( e.Message );
            }
        }

        //スクリプト実行開始
        public void RunScript()
        {
            // Only a script that SetScript accepted is started; enabling the component undoes the
            // disable done in Start.
            if( !script_is_loaded_ ) {
                Debug.LogError( "Script is not loaded." );
                return;
            }
            script_is_running_ = true;
            this.enabled = true;
        }

        //スクリプトの実行を終了する
        public void StopScript()
        {
            // Stopping the BGM here does not clear is_play_bgm_, and Update ends the adventure
            // only while that flag is false.
            script_is_running_ = false;
            if( is_play_bgm_ ) {
                GameSystem.instance.cri_manager.StopBGM( 0 );
            }
        }

        //冒険パート関係のバインドクラスをrequireする
        private void RequireAdventureClass( LuaState lua )
        {
            // Passed to LuaStateInitializer as its setup step. Besides registering the glue
            // classes it builds the UI links, so it reads adventure_data_ and the serialized
            // controllers and needs both set.
            lua.Require<UniLuaGlue.Adventure.System>();
            lua.Require<UniLuaGlue.Adventure.MessageWindow>();
            lua.Require<UniLuaGlue.Adventure.Character>();
            lua.Require<UniLuaGlue.Adventure.Camera3D>();
            lua.Require<UniLuaGlue.Adventure.Direction>();
            lua.Require<UniLuaGlue.Adventure.Bg>();
            lua.Require<UniLuaGlue.Adventure.Sound>();
            lua.Require<UniLuaGlue.Adventure.Stroke>();
            lua.Require<UniLuaGlue.Adventure.Battle>();
            lua.Require<UniLuaGlue.Adventure.AnimationClip>();

            ILuaState l = lua.lua_state;
            // Lua reaches this component through the global AdventureSystem, which holds an
            // AdventureLuaSystem wrapping it.
            UniLuaHelper.Utility.PushInstance( lua.lua_state, "AdventureLuaSystem", new AdventureLuaSystem( this ) );
            l.SetGlobal( "AdventureSystem" );

            //メッセージデータローダー
            this.message_data_loader_ = this.gameObject.AddComponent<MessageDataLoader>();
            // The loader component is added at run time and takes its test flag from the adventure
            // data.
            this.message_data_loader_.is_test = adventure_data_.is_test;

            //メッセージ初期化
            message_ctrl_.init( adventure_data_ );
            message_obj_ = message_ctrl_.message_obj;
            // The message window receives the character controller's list for its character
            // lookups.
            message_obj_.character_list = character_ctrl_.character_list;
            
            // The upper message UI is linked only when the data asks for it; otherwise
            // message_upper_ui_ stays unset.
            if( adventure_data_.is_upper_ui ) {
                message_upper_ui_ = message_ctrl_.message_upper_ui;
                message_upper_ui_.adventure_system = this;
            }

            fade_controller_ = message_ctrl_.fade_controller;
            message_log_ = message_ctrl_.message_log;
            message_choice_ = message_ctrl_.message_choice;
            message_choice_.message_data_loader = message_data_loader_;

            fade_controller_.SetColor( Color.white );

            //変数初期化
            next_scene_name_ = adventure_data_.next_scene_name;

            // Order matters: DirectionCtrl scales the shake of element 0 by ui_root's scale, and
            // here that element is camera_3d_. next_scene_name_ above starts from the adventure
            // data and is read by AdventureScene when the adventure ends.
            direction_ctrl_.camera_list = new Camera[]{ camera_3d_, camera_bg_, camera_ui_ };
            direction_ctrl_.ui_root = ui_root_;
        }

        //LuaStateの初期化が終わった時に呼び出される
        public void OnLuaInitialized()
        {
            this.initializing_ = false;
            this.initialized_ = true;
            // Takes over the state from the initializer and drops the initializer reference;
            // ResumeScript is looked up once here and reused each frame.
            this.lua_ = this.lua_state_initializer_.lua;
            this.lua_state_initializer_ = null;
            this.script_resume_ = this.lua_.GetFunction( "Adventure.ResumeScript" );
        }



        //=========================================
        // MonoBehaviourメソッド
        //=========================================
        private void Start()
        {
            //LuaStateの初期化を開始する
            Initialize();

            // Disabling stops Unity from calling Update until RunScript enables the component
            // again.
            this.enabled = false;   //Updateを最初は止めておく
        }

        private void Update()
        {
            Update( Time.deltaTime );
        }

        //=========================================
        // 公開メソッド
        //=========================================
        //Updateを呼び出す
        public void Update( float delta_time )
        {
            // Public so it can be driven with an explicit delta; it does nothing until the Lua
            // state exists.
            if( !initialized_ ) {
                return;
            }
            
            //Luaスクリプトの処理
            if( script_is_running_ ) {
                object[] args;

                // Resumes the script through Adventure.ResumeScript expecting one result. A null
                // return means success and args[0] is the script's report of whether it still
                // wants to run, so false stops resuming.
                string result = script_resume_.Call( out args, 1, delta_time );

                if( result == null ) {
                    //正常に処理できました
                    script_is_running_ = (bool)args[0];
                } else {
                    //エラー
                    Debug.LogError( result );
                    // An error stops resuming; the check below then ends the adventure just as for
                    // a normal finish.
                    script_is_running_ = false;
                }
            }

            // Ends only when the script has stopped, a script is loaded and is_play_bgm_ is false.
            // OnEnd clears script_is_loaded_, and together with disabling the component this makes
            // the check pass once per loaded script.
            if( !is_play_bgm_ && !script_is_running_ && script_is_loaded_ ) {
                OnEnd();
                this.enabled = false;
            }
        }

        //破棄時に呼び出される
        private void OnDestroy()
        {
            // The resume handle is released before the controllers clear characters, backgrounds
            // and messages.
            if( script_resume_ != null ) {
                script_resume_.Dispose();
                script_resume_ = null;
            }
            //キャラクター、背景、会話を消す
            character_ctrl_.end();
            bg_ctrl_.end();
            message_ctrl_.end();
        }

        //終了
        private void OnEnd()
        {
            // The subscriber list is dropped and the loaded flag cleared whether or not the event
            // fired this time.
            if( !on_end_called_ ) {
                on_end_called_ = true;
                if( on_end_event_ != null ) {
                    on_end_event_();
                }
            }
            on_end_event_ = null;

            script_is_loaded_ = false;
        }
    }
}
