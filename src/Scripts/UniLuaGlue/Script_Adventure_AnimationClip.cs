using UniLua;

namespace UniLuaGlue.Adventure
{
    // AnimationClip bindings
    public class AnimationClip : UniLuaBinder.BindInterface
    {
        const string kLibName = "Adventure.AnimationClip";

        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName, OpenLib, false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }

        public static int OpenLib(ILuaState lua)
        {
            lua.SetTop(0);
            NameFuncPair[] funcMap = new NameFuncPair[]{
                new NameFuncPair("Load", Load),
                new NameFuncPair("loading", loading),
            };
            lua.L_NewLib(funcMap);
            lua.GetField(-1001000, "BindClassDefaultMetaTable");
            lua.SetMetaTable(-2); //set default metatable for the class
            lua.PushValue(-1);
            lua.SetField(-2, "__index");

            UniLuaHelper.Utility.SetBindTable(lua, "AdventureLuaAnimationClip");
            return 1;
        }

        static int Load(ILuaState lua)
        {
            if (false == lua.IsTable(1))
            {
                return lua.L_Error("Load() is not static.");
            }

            lua.GetField(1, "_this"); //param1 must be this class
            AdventureLuaAnimationClip obj = lua.ToObject(-1) as AdventureLuaAnimationClip;
            lua.Pop(1);

            //Get input parameters:
            string param0 = ((ILuaAPI)lua).ToString(2);

            //Invoke C# method
            lua.SetTop(0); //Pop all
            obj.Load(param0);

            //Set output and ref parameters:
            //no output and ref parameter found

            return 0; //number of output parameters
        }

        static int loading(ILuaState lua)
        {
            if (false == lua.IsTable(1))
            {
                return lua.L_Error("loading() is not static.");
            }

            lua.GetField(1, "_this"); //param1 must be this class
            AdventureLuaAnimationClip obj = lua.ToObject(-1) as AdventureLuaAnimationClip;
            lua.Pop(1);

            //Invoke C# method
            bool _r = obj.loading;

            //Set output and ref parameters:
            lua.SetTop(0); //Pop all
            lua.PushBoolean(_r);

            return 1; //number of output parameters
        }
    } // class AnimationClip
} // namespace UniLuaGlue.Adventure
