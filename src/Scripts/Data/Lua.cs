	/*
	 * Wraps one UniLua state that runs a script, which must return a table. It stores selected
	 * functions from that table in the registry and calls them by name or reference. Libraries are
	 * queued with AddLib and opened by InitLuaLib during CreateLua. StoreMethod expects the
	 * script's table at the top of the stack, where CreateLua leaves it.
	 */
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UniLua;

	public class LuaScript
	{
		private ILuaState					lua_state_;

		public ILuaState lua_state
		{
			get{ return lua_state_; }
			set{ lua_state_ = value; }
		}

		public void CreateLua(string in_script_text)
		{
			lua_state_=LuaAPI.NewState();
			lua_state.L_OpenLibs();

			InitLuaLib();

			ThreadStatus rerr = lua_state_.L_LoadString (in_script_text);
			if((rerr)!=ThreadStatus.LUA_OK)
			{
				throw new Exception (lua_state_.ToString(-1));
			}

			// The script is run with no arguments, and all of its results stay on the stack; the
			// check below requires the top one to be a table.
			ThreadStatus call = lua_state_.PCall (0,-1,0);

			if((call)!=ThreadStatus.LUA_OK)
			{
				throw new Exception (lua_state_.ToString(-1));
			}
			if(!lua_state_.IsTable(-1))
			{
				throw new Exception("framework main's return value is not a table") ;
			}

			Debug.Log("CreateLua Done");
		}

		public void InitLua()
		{
			InitLuaLib();
			// Removes the top value of the stack after the queued libraries are registered.
			lua_state_.Pop(1);

			Debug.Log("InitLua Done");
		}

		public class LibData
		{
			public string 					lib_name_;
			public CSharpFunctionDelegate 	open_lib_fanc_;

			public LibData()
			{
				lib_name_ = string.Empty;
			}
		}

		public class MethodData
		{
			public string 					name_;
			public int 						ref_;

			public MethodData()
			{
				name_ = string.Empty;
			}
		}

		List<MethodData>				method_list_ = new List<MethodData>();
		List<LibData>					lib_list_ = new List<LibData>();

		/// <summary>
		/// Searches the stored names in order and calls the first match; an unknown name is only
		/// logged.
		/// </summary>
		public void CallMethod(string in_method_name, List<string> in_argument = null)
		{
			foreach (var a in method_list_)
			{
				if(a.name_ == in_method_name)
				{
					CallMethod (a.ref_, in_argument);

					return;
				}
			}

			Debug.LogError("There is no specified method!!");
		}

		public bool CallMethod(int in_ref, List<string> in_argument = null)
		{
			bool ret = false;
			// The function lands at the top of the stack, and ftype records its index, for example
			// 2 when only the script table is below it.
			lua_state_.RawGetI(LuaDef.LUA_REGISTRYINDEX, in_ref);
			int ftype = lua_state_.GetTop();
			int argument_count = 0;
			if(in_argument != null)
			{
				foreach (var a in in_argument)
				{
					lua_state_.PushString(a);
					++argument_count;
				}
			}

			lua_state_.PushCSharpFunction(Traceback);

			// The traceback handler is moved below the function. In the example the handler is at
			// 2 and the function at 3, followed by its string arguments, and PCall uses index 2 as
			// its error handler.
			lua_state_.Insert(ftype);
			ThreadStatus th = lua_state_.PCall(argument_count, 1, ftype);

			if((th != ThreadStatus.LUA_OK))
			{
				Debug.LogError(lua_state_.ToString(-1));
			}

			// The return value is the truthiness of the single value PCall left on the stack.
			// Removing the handler and popping that value brings the stack back to its height
			// before the call.
			ret = lua_state_.ToBoolean(-1);

			lua_state_.Remove(ftype);
			lua_state_.Pop(1);

			return ret;
		}

		public void AddLib(string in_name, CSharpFunctionDelegate in_function)
		{
			LibData data = new LibData();
			data.lib_name_ = in_name;
			data.open_lib_fanc_ = in_function;

			lib_list_.Add(data);
		}

		public void ClearLib()
		{
			lib_list_.Clear();
		}

		public void InitLuaLib()
		{
			foreach (var a in lib_list_)
			{
				lua_state_.L_RequireF(a.lib_name_, a.open_lib_fanc_, false);
			}
		}

		public void OpenLibs(string in_name, CSharpFunctionDelegate in_lib)
		{
			var libs = new NameFuncPair[]{
				new NameFuncPair(in_name, in_lib)
				};

			for(int i=0; i<libs.Length; i++)
			{
				// A true flag also sets the module as a global; the module copy left on the stack
				// is popped.
				lua_state_.L_RequireF(libs[i].Name, libs[i].Func, true);
				lua_state_.Pop(1);
			}
		}

		public int StoreMethod(string in_name)
		{
			MethodData method = new MethodData();
			method.name_ = in_name;
			lua_state_.GetField(-1, in_name);
			if(!lua_state_.IsFunction(-1))
			{
				throw new Exception(string.Format("method {0} not found!", in_name));
			}
			// L_Ref pops the function from the stack and returns an integer key into the registry,
			// which CallMethod(int) reads back.
			method.ref_ = lua_state_.L_Ref(LuaDef.LUA_REGISTRYINDEX);

			method_list_.Add(method);

			return method.ref_;
		}

		/// <summary>
		/// Used as the PCall message handler: a string error becomes a traceback, and a non-nil
		/// value without __tostring becomes a placeholder message. It always returns one value.
		/// </summary>
		private int Traceback(ILuaState lua)
		{
			string msg = lua.ToString(1);
			if(msg != null)
			{
				lua.L_Traceback(lua, msg, 1);
			}
			else if(!lua.IsNoneOrNil(1) && !lua.L_CallMeta(1, "__tostring"))
			{
				lua.PushString("(no error message)");
			}

			return 1;
		}
	}
