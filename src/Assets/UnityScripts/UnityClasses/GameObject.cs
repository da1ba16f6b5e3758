/*
 * Wraps a UnityEngine.GameObject for Lua under the binder name UnityClasses.GameObject. Simple
 * members forward to the wrapped object, while the ILuaState methods manage the stack themselves.
 * GetComponent and AddComponent take the wrapper and a bound class table. They look that table up
 * in the registry's BindTable to get a .NET type name, then return the component or nil.
 */
using UnityEngine;
using UniLua;

namespace UniLuaHelper.UnityClasses {
	[UniLuaBinder.Class("UnityClasses.GameObject")]
	public class GameObject {

		private UnityEngine.GameObject instance_;

		public GameObject(UnityEngine.GameObject instance) {
			instance_ = instance;
		}

		public string name {
			get { 
				return instance_.name;
			}
			set {
				instance_.name = value;
			}
		}

		public void SetActive(bool active) {
			instance_.SetActive(active);
		}

		public void Destroy() {
			UnityEngine.Object.Destroy(instance_);
		}

		public static int GetComponent(ILuaState lua) {
			var instance = Utility.GetInstance(lua, 1) as GameObject;
			if (instance == null) {
				return lua.L_Error("GetComponent() is not static.");
			}

			var bind = lua.ToObject(2) as LuaTable;
			// Trims the arguments to self and the class table, then drops self so the class table
			// sits at index 1.
			lua.SetTop(2);
			lua.Remove(1);
			
			UnityEngine.Component component = null;
			var type_name = GetTypeNameFromBindTable(lua, bind);
			if (type_name != null) {
				// Type.GetType returns null for a name it cannot resolve, which ends in a nil
				// result rather than an error.
				var type = System.Type.GetType(type_name);
				if (type != null) {
					component = instance.instance_.GetComponent(type);
				}
			}
			if (component != null) {
				Utility.PushInstanceMetaTableFromStack(lua, 1, component);
				lua.Remove(1);
			}
			else {
				lua.SetTop(0);
				lua.PushNil();
			}
			return 1;
		}

		public static int AddComponent(ILuaState lua) {
			var instance = Utility.GetInstance(lua, 1) as GameObject;
			if (instance == null) {
				return lua.L_Error("AddComponent() is not static.");
			}
			
			var bind = lua.ToObject(2) as LuaTable;
			lua.SetTop(2);
			lua.Remove(1);
			
			UnityEngine.Component component = null;
			var type_name = GetTypeNameFromBindTable(lua, bind);
			if (type_name != null) {
				var type = System.Type.GetType(type_name);
				if (type != null) {
					component = instance.instance_.AddComponent(type);
				}
			}
			if (component != null) {
				Utility.PushInstanceMetaTableFromStack(lua, 1, component);
				lua.Remove(1);
			}
			else {
				lua.SetTop(0);
				lua.PushNil();
			}
			return 1;
		}

		private static string GetTypeNameFromBindTable(ILuaState lua, LuaTable table) {
			// Scans the registry's BindTable for the entry whose value is this very table and
			// returns its key if that key is a string.
			string name = null;
			if (table != null) {
				lua.GetField(LuaDef.LUA_REGISTRYINDEX, "BindTable");
				lua.PushNil();
				while(lua.Next(-2)) {
					if (lua.ToObject(-1) == table) {
						// On a match the value is popped and the key left on top, so the Pop(2)
						// after the loop removes the key and BindTable.
						lua.Pop(1);
						if (lua.IsString(-1)) {
							name = lua.ToString(-1);
						}
						break;
					}
					lua.Pop(1);
				}
				lua.Pop(2);
			}
			return name;
		}

		public static int New(ILuaState lua) {
			string name = null;
			if (lua.GetTop() > 0) {
				name = lua.ToString(1);
			}
			// Clears the arguments so the new wrapper is the only value returned.
			lua.SetTop(0);

			UnityEngine.GameObject unity_game_object = null;
			if (string.IsNullOrEmpty(name)) {
				unity_game_object = new UnityEngine.GameObject();
			}
			else {
				unity_game_object = new UnityEngine.GameObject(name);
			}
			
			Utility.PushInstance(lua, typeof(GameObject), new GameObject(unity_game_object));
			return 1;
		}

		public static GameObject Find(string path) {
			var unity_game_object = UnityEngine.GameObject.Find(path);
			if (unity_game_object != null) {
				return new GameObject(unity_game_object);
			}
			return null;
		}

		public UnityEngine.GameObject GetInstance() { 
			return instance_;
		}
	}
	
}
