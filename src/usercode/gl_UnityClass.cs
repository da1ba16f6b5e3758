using UniLua;

namespace UniLuaGlue.UnityClasses
{
    public class Transform : UniLuaBinder.BindInterface
    {
        private const string kLibName = "UnityClasses.Transform";
        
        /*************************
        for overriding / implement interface UniLuaBinder.BindInterface
        *************************/
        public void LoadTo(ILuaState lua)
        {
            lua.L_RequireF(kLibName,new CSharpFunctionDelegate(OpenLib), false);
            UniLuaHelper.Utility.RegisterLib(lua, kLibName);
        }
        
        /*************************
        Entry point to register all lua glues.
        *************************/
        public static int OpenLib(ILuaState lua)
        {
            lua.SetTop(0);
            
            NameFuncPair[] regs = {
                new NameFuncPair("Find"                     , Find)
                , new NameFuncPair("FindChild"              , FindChild)
                , new NameFuncPair("GetChildren"            , GetChildren)
                , new NameFuncPair("LookAt"                 , UniLuaHelper.UnityClasses.LuaTransform.LookAt)
                , new NameFuncPair("Translate"              , UniLuaHelper.UnityClasses.LuaTransform.Translate)
                , new NameFuncPair("Rotate"                 , UniLuaHelper.UnityClasses.LuaTransform.Rotate)
                , new NameFuncPair("RotateAround"           , UniLuaHelper.UnityClasses.LuaTransform.RotateAround)
                , new NameFuncPair("TransformDirection"     , UniLuaHelper.UnityClasses.LuaTransform.TransformDirection)
                , new NameFuncPair("InverseTransformDirection", UniLuaHelper.UnityClasses.LuaTransform.InverseTransformDirection)
                , new NameFuncPair("TransformPoint"         , UniLuaHelper.UnityClasses.LuaTransform.TransformPoint)
                , new NameFuncPair("InverseTransformPoint"  , UniLuaHelper.UnityClasses.LuaTransform.InverseTransformPoint)
                , new NameFuncPair("childCount"             , childCount)
                , new NameFuncPair("eulerAngles"            , eulerAngles)
                , new NameFuncPair("localEulerAngles"       , localEulerAngles)
                , new NameFuncPair("localPosition"          , localPosition)
                , new NameFuncPair("localRotation"          , localRotation)
                , new NameFuncPair("localScale"             , localScale)
                , new NameFuncPair("lossyScale"             , lossyScale)
                , new NameFuncPair("parent"                 , parent)
                , new NameFuncPair("position"               , position)
                , new NameFuncPair("rotation"               , rotation)
            };
            // create a new lib table
            lua.L_NewLib(regs);
            
            // setup lib table's metatable.
            lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindClassDefaultMetaTable"); // get class meta table as metatable for the lib table.
            lua.SetMetaTable(-2);
            
            // setup __index field = the lib table itself.
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            
            UniLuaHelper.Utility.SetBindTable(lua, "UniLuaHelper.UnityClasses.LuaTransform");

            return 1;
        }

        /*************************
        C#-side glue functions visitable from lua.
        *************************/
        private static int Find(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("Find() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            string a;
            a = lua.ToString(2);
            
            // 2. calling by unity objects
            lua.SetTop(0);
            UniLuaHelper.UnityClasses.LuaTransform r = self.Find(a);
            
            // 3. push back the return values if there is any.
            UniLuaHelper.Utility.PushInstance(lua, "UniLuaHelper.UnityClasses.LuaTransform", r);
            return 1;
        }
        private static int FindChild(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("FindChild() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            string a;
            a = lua.ToString(2);
            
            // 2. calling by unity objects
            lua.SetTop(0);
            UniLuaHelper.UnityClasses.LuaTransform r = self.FindChild(a);
            
            // 3. push back the return values if there is any.
            UniLuaHelper.Utility.PushInstance(lua, "UniLuaHelper.UnityClasses.LuaTransform", r);
            return 1;
        }
        private static int GetChildren(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("GetChildren() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 2. calling by unity objects
            lua.SetTop(0);
            UniLuaHelper.UnityClasses.LuaTransform[] r = self.GetChildren();
            
            // 3. push back the return values if there is any.
            UniLuaHelper.Utility.PushArray(lua, r, typeof(UniLuaHelper.UnityClasses.LuaTransform[]));
            return 1;
        }
        private static int childCount(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("childCount() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 2. calling by unity objects
            int r = self.childCount;
            
            // 3. push back the return values if there is any.
            lua.SetTop(0);
            lua.PushInteger(r);
            return 1;
        }
        private static int eulerAngles(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("eulerAngles() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            if(lua.GetTop()<2)
            {
                // 3. push back the return values if there is any.
                UnityEngine.Vector3 r = self.eulerAngles;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, r);
                return 1;
            }
            UnityEngine.Vector3 a;
            a = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            
            // 2. calling by unity objects
            self.eulerAngles = a;
            
            // 3. push back the return values if there is any.
            lua.SetTop(1);
            return 1;
        }
        private static int localEulerAngles(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("localEulerAngles() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            if(lua.GetTop()<2)
            {
                // 3. push back the return values if there is any.
                UnityEngine.Vector3 r = self.localEulerAngles;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, r);
                return 1;
            }
            UnityEngine.Vector3 a;
            a = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            
            // 2. calling by unity objects
            self.localEulerAngles = a;
            
            // 3. push back the return values if there is any.
            lua.SetTop(1);
            return 1;
        }
        private static int localPosition(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("localPosition() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            if(lua.GetTop()<2)
            {
                // 3. push back the return values if there is any.
                UnityEngine.Vector3 r = self.localPosition;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, r);
                return 1;
            }
            UnityEngine.Vector3 a;
            a = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            
            // 2. calling by unity objects
            self.localPosition = a;
            
            // 3. push back the return values if there is any.
            lua.SetTop(1);
            return 1;
        }
        private static int localRotation(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("localRotation() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            if(lua.GetTop()<2)
            {
                // 3. push back the return values if there is any.
                UnityEngine.Quaternion r = self.localRotation;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Quaternion.Push(lua, r);
                return 1;
            }
            UnityEngine.Quaternion a;
            a = UniLuaHelper.UnityClasses.Convert.Quaternion.Get(lua, 2);
            
            // 2. calling by unity objects
            self.localRotation = a;
            
            // 3. push back the return values if there is any.
            lua.SetTop(1);
            return 1;
        }
        private static int localScale(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("localScale() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            if(lua.GetTop()<2)
            {
                // 3. push back the return values if there is any.
                UnityEngine.Vector3 r = self.localScale;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, r);
                return 1;
            }
            UnityEngine.Vector3 a;
            a = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            
            // 2. calling by unity objects
            self.localScale = a;
            
            // 3. push back the return values if there is any.
            lua.SetTop(1);
            return 1;
        }
        private static int lossyScale(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("lossyScale() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 2. calling by unity objects
            UnityEngine.Vector3 r = self.lossyScale;
            
            // 3. push back the return values if there is any.
            lua.SetTop(0);
            UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, r);
            return 1;
        }
        private static int parent(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("parent() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            if(lua.GetTop()<2)
            {
                // 3. push back the return values if there is any.
                UniLuaHelper.UnityClasses.LuaTransform r = self.parent;
                lua.SetTop(0);
                UniLuaHelper.Utility.PushInstance(lua, "UniLuaHelper.UnityClasses.LuaTransform", r);
                return 1;
            }
            UniLuaHelper.UnityClasses.LuaTransform a= UniLuaHelper.Utility.GetInstance(lua, 2) as UniLuaHelper.UnityClasses.LuaTransform;
            
            // 2. calling by unity objects
            self.parent = a;
            
            // 3. push back the return values if there is any.
            lua.SetTop(1);
            return 1;
        }
        private static int position(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("position() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            if(lua.GetTop()<2)
            {
                // 3. push back the return values if there is any.
                UnityEngine.Vector3 r = self.position;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Vector3.Push(lua, r);
                return 1;
            }
            UnityEngine.Vector3 a;
            a = UniLuaHelper.UnityClasses.Convert.Vector3.Get(lua, 2);
            
            // 2. calling by unity objects
            self.position = a;
            
            // 3. push back the return values if there is any.
            lua.SetTop(1);
            return 1;
        }
        private static int rotation(ILuaState lua)
        {
            if(!lua.IsTable(1))  // see CLASSNAME_CompatibleStatic, sometimes it may be simply a value type.
                return lua.L_Error("rotation() is not static.");

            // get this.
            lua.GetField(1, "_this");
            UniLuaHelper.UnityClasses.LuaTransform self = lua.ToObject(-1) as UniLuaHelper.UnityClasses.LuaTransform;
            lua.Pop(1);
            
            // 1. read the parameters, check type validations
            if(lua.GetTop()<2)
            {
                // 3. push back the return values if there is any.
                UnityEngine.Quaternion r = self.rotation;
                lua.SetTop(0);
                UniLuaHelper.UnityClasses.Convert.Quaternion.Push(lua, r);
                return 1;
            }
            UnityEngine.Quaternion a;
            a = UniLuaHelper.UnityClasses.Convert.Quaternion.Get(lua, 2);
            
            // 2. calling by unity objects
            self.rotation = a;
            
            // 3. push back the return values if there is any.
            lua.SetTop(1);
            return 1;
        }

    }
}
