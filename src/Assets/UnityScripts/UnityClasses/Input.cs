/*
 * Exposes Unity's input queries to Lua. Most members take their arguments as plain .NET parameters
 * and forward them directly. The three key methods take the raw Lua state instead, so their one
 * argument can be either a key name or a numeric KeyCode.
 */
using UnityEngine;
using UniLua;

namespace UniLuaHelper.UnityClasses {
	[UniLuaBinder.Class("UnityClasses.Input")]
	public class Input {
		public Input() {}

		public static float GetAxis(string axis_name) {
			return UnityEngine.Input.GetAxis(axis_name);
		}

		public static float GetAxisRaw(string axis_name) {
			return UnityEngine.Input.GetAxisRaw(axis_name);
		}

		public static bool GetButton(string button_name) {
			return UnityEngine.Input.GetButton(button_name);
		}

		public static bool GetButtonDown(string button_name) {
			return UnityEngine.Input.GetButtonDown(button_name);
		}

		public static bool GetButtonUp(string button_name) {
			return UnityEngine.Input.GetButtonUp(button_name);
		}

		public static int GetKey(ILuaState lua) {
			bool is_pushed = false;
			// A string argument uses Unity's key-name overload; anything else is read as an
			// integer and cast to KeyCode.
			if (lua.IsString(1)) {
				is_pushed = UnityEngine.Input.GetKey(lua.ToString(1));
			}
			else {
				is_pushed = UnityEngine.Input.GetKey((UnityEngine.KeyCode)lua.ToInteger(1));
			}
			// Clears the arguments and leaves the boolean as the single return value.
			lua.SetTop(0);
			lua.PushBoolean(is_pushed);
			return 1;
		}

		public static int GetKeyDown(ILuaState lua) {
			// Same dispatch as GetKey, for the frame the key went down.
			bool is_pushed = false;
			if (lua.IsString(1)) {
				is_pushed = UnityEngine.Input.GetKeyDown(lua.ToString(1));
			}
			else {
				is_pushed = UnityEngine.Input.GetKeyDown((UnityEngine.KeyCode)lua.ToInteger(1));
			}
			lua.SetTop(0);
			lua.PushBoolean(is_pushed);
			return 1;
		}

		public static int GetKeyUp(ILuaState lua) {
			// Same dispatch as GetKey, for the frame the key was released.
			bool is_pushed = false;
			if (lua.IsString(1)) {
				is_pushed = UnityEngine.Input.GetKeyUp(lua.ToString(1));
			}
			else {
				is_pushed = UnityEngine.Input.GetKeyUp((UnityEngine.KeyCode)lua.ToInteger(1));
			}
			lua.SetTop(0);
			lua.PushBoolean(is_pushed);
			return 1;
		}

		public static bool GetMouseButton(int button) {
			return UnityEngine.Input.GetMouseButton(button);
		}

		public static bool GetMouseButtonDown(int button) {
			return UnityEngine.Input.GetMouseButtonDown(button);
		}

		public static bool GetMouseButtonUp(int button) {
			return UnityEngine.Input.GetMouseButtonUp(button);
		}
	}
	
}
