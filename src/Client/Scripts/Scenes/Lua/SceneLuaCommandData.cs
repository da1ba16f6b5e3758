/*
 * Holds what scene-level Lua commands share, the script controller and a screen number, and
 * exposes three of those commands to Lua as one library table.
 */
using UniLua;

public class SceneLuaCommandData {
    // 参照系
    private         LuaScriptCtrl             lua_ctrl_              = null;
    public          LuaScriptCtrl             lua_ctrl {
        get {
            return lua_ctrl_;
        }
        set {
            lua_ctrl_ = value;
        }
    }

    //　の動的登録
    private LuaSceneCreateCharaCommand   scene_create_chara_    = new LuaSceneCreateCharaCommand ();

    //　手抜きの動的登録
    private LuaSceneSetBGCommand         scene_set_bg_          = new LuaSceneSetBGCommand       ();
    
    //　の動的登録
    private LuaSceneCreateEffectCommand  scene_create_effect_   = new LuaSceneCreateEffectCommand();

    // メンバ変数
    private         int               screen_no_       = -1;
    public          int               screen_no {
        get {
            return screen_no_;
        }
        set {
            screen_no_ = value;
        }
    }

    public int OpenLib( ILuaState lua ) {
        // Each get_command call hands this object to its command, which later reaches the script
        // controller through lua_ctrl. lua_ctrl should therefore be set before Lua calls any of
        // these functions.
        NameFuncPair[] funcs = {
            new NameFuncPair( "create_chara",  scene_create_chara_.get_command( this )  ), // とりあえず仕様なし
            new NameFuncPair( "set_bg",        scene_set_bg_.get_command( this )        ), // とりあえず仕様なし
            new NameFuncPair( "create_effect", scene_create_effect_.get_command( this ) )    // とりあえず仕様なし
        };
        
        lua.L_NewLib( funcs );
        // Returns 1 because L_NewLib leaves the new table on the stack as the single result.
        return 1;
    }
}
