/*
 * Same pattern as the other scene commands: the first call creates a coroutine and registers it
 * with LuaScriptCtrl, each call returns lua_ret_ to Lua, and returning false resets the command.
 */
using System.Collections;
using UniLua;

public class LuaSceneCreateCharaCommand {
    private SceneLuaCommandData scene_data_ = null;

    private IEnumerator enumerator_ = null;
    private bool        lua_ret_    = true;
        
    //戻値を返す
    public CSharpFunctionDelegate get_command( SceneLuaCommandData in_scene_data ) {
        scene_data_ = in_scene_data;
        return command;
    }
    
    private int command( ILuaState in_lua ) {
        if( enumerator_ == null ) {
            enumerator_ = coroutine();
            // reset is passed along with the enumerator, so the controller can clear enumerator_
            // as well.
            scene_data_.lua_ctrl.SetLuaCoroutine( enumerator_, reset, true );
        }
        in_lua.PushBoolean( lua_ret_ );

        if( lua_ret_ == false ) {
            reset();
        }

        return 1;
    }

    // コルーチン
    private IEnumerator coroutine() {
        lua_ret_ = true;

        // 終了
        end();
        yield return null;
    }

    public void end() {
        lua_ret_ = false;
    }

    public void reset() {
        enumerator_ = null;
    }
}
