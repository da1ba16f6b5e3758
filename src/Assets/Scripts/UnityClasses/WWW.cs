/*
 * Gives Lua a UnityEngine.WWW download through a wrapper with status properties, a static factory,
 * and a loader that compiles the downloaded bytes as a Lua chunk.
 */
using System;
using UniLua;
using UniLuaHelper;
using UnityEngine;

namespace UniLuaHelper.UnityClasses
{
	[global::UniLuaBinder.Class( "UnityClasses.WWW" )]
	public class WWW
	{
		global::UnityEngine.WWW		instance_;
		public WWW( global::UnityEngine.WWW instance ) { this.instance_ = instance; }

		public bool isDone { get { return this.instance_.isDone; } }
		public string url { get { return this.instance_.url; } }
		public string error { get { return this.instance_.error; } }
		/// <summary>
		/// True whenever the request reports a non-empty error string.
		/// </summary>
		public bool isError { get { return !string.IsNullOrEmpty( this.instance_.error ); } }
		
		/// <summary>
		/// Lua arguments are the wrapper, a string passed on to Load (nil allowed), and an optional
		/// value in slot 3. Returns the compiled function, or nil and a message on a load error or
		/// exception.
		/// </summary>
		public static int ToLuaFunction( ILuaState lua )
		{
			var instance = Utility.GetInstance( lua, 1 ) as WWW;
			if( instance == null )
			{
				return lua.L_Error( 	"ToLuaFunction() is not static." );
			}
			
			string	chunkname = null;
			if( !lua.IsNil( 2 ) )
			{
				chunkname = lua.ToString( 2 );
			}
			bool		is_hook = false;
			// Moves the slot-3 value into slot 1 and drops everything else, so the compiled
			// function lands in slot 2.
			if( !lua.IsNoneOrNil( 3 ) )
			{
				// use hook
				is_hook = true;
				// replace hook function
				lua.SetTop( 3 );
				lua.Replace( 1 );
				lua.SetTop( 1 );
			}
			else
			{
				lua.SetTop( 0 );
			}

			string error_message = null;
			try
			{
				var bytes_info = new BytesLoadInfo( instance.instance_.bytes );
				var urlpath = instance.instance_.url;

				// When the URL contains StreamingAssets, the name given to Load is shortened to
				// start there.
				var pos = urlpath.IndexOf( "StreamingAssets" );
				if( 0 <= pos )
				{
					urlpath = urlpath.Substring( pos );
				}
				if( LuaStatus.OK == lua.Load( bytes_info, urlpath, chunkname ) )
				{
					if( is_hook )
					{
						lua.PushValue( 1 );
						// Sets the function's first upvalue, which for a main chunk is its _ENV,
						// to the slot-1 value. When there is no upvalue, SetUpvalue returns null
						// without popping, so the copy is popped here.
						if( lua.SetUpvalue( 2, 1 ) == null )
						{
							lua.Pop( 1 );
						}
						// Removing slot 1 leaves the function as the single return value.
						lua.Remove( 1 );
					}
					// result function is on the top of lua stack
				}
				else
				{
					error_message = lua.ToString( -1 );
				}
			}
			catch( System.Exception ex )
			{
				error_message = ex.Message;
			}
			
			if( error_message != null )
			{
				lua.SetTop( 0 );
				lua.PushNil();
				lua.PushString( error_message );
				return 2;
			}
			
			return 1;
		}
		
		public void Dispose()
		{
			instance_.Dispose();
		}
		
		
		//////////////////////////////////////////////////////////////////////
		// static
		//////////////////////////////////////////////////////////////////////
		public static string	streamingAssetsPath { get { return Application.streamingAssetsPath; } }
		
		public static string GetStreamingAssetsPath( string path )
		{
			// Appends path to Application.streamingAssetsPath with a '/' separator.
			string result_path = Application.streamingAssetsPath + "/" + path;
			return	result_path;
		}
		
		/// <summary>
		/// Starts a new Unity WWW request for path and wraps it.
		/// </summary>
		public static WWW	New( string path ) { return new WWW( new global::UnityEngine.WWW(path) ); }
	}
}
