/*
 * Runs a Lua script from a fresh temporary StreamingAssets folder through LuaStateInitializer and
 * steps engine frames until its effects show. The script renames a target object, creates an
 * inactive object, yields, then renames again. The test checks the first part runs before the
 * completion callback and the second part by the time it fires.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game's Lua layer: LuaStateInitializer loads a script from StreamingAssets into a UniLuaHelper.LuaState, the script calls bound game classes and yields a frame.
	/// </summary>
	public class LuaTests
	{
		/// <summary>
		/// Steps the engine until the condition holds or ten seconds pass, and returns the
		/// condition's final value, so a timeout fails the caller's Assert.
		/// </summary>
		static bool StepUntil( Func<bool> condition )
		{
			var clock = Stopwatch.StartNew();
			while( !condition() && clock.Elapsed < TimeSpan.FromSeconds( 10 ) )
			{
				EngineHost.Step();
				Thread.Sleep( 1 );
			}
			return condition();
		}

		[Fact]
		public void ScriptCallsBoundGameObjectAndResumesTheNextFrame()
		{
			// A GUID-named folder gives each run its own script files.
			string root = Path.Combine( Path.GetTempPath(), "lua-tests-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( Path.Combine( root, "StreamingAssets", "LuaTest" ) );
			File.WriteAllText( Path.Combine( root, "StreamingAssets", "LuaTest", "test.lua" ),
				"local target = UnityClasses.GameObject.Find( 'LuaTestTarget' )\n" +
				"target:name( 'first' )\n" +
				"UnityClasses.GameObject.New( 'LuaTestMade' ):SetActive( false )\n" +
				"coroutine.yield()\n" +
				"target:name( target:name() .. '-second' )\n" );
			EngineHost.Init( root, Path.Combine( root, "persistent" ) );
			EngineHost.Reset();
			var target = new GameObject( "LuaTestTarget" );
			bool initialized = false;
			LuaStateInitializer.Start( new GameObject( "LuaTestHost" ), lua => lua.RequireUnityClasses(), new string[] { "LuaTest/test.lua" }, () => initialized = true );

			Assert.True( StepUntil( () => target.name != "LuaTestTarget" ) );
			Assert.Equal( "first", target.name );
			// The yield stops the script after its first rename, so the completion callback has
			// not fired yet.
			Assert.False( initialized );
			var made = Array.Find( EngineHost.RootObjects, o => o.name == "LuaTestMade" );
			Assert.False( made.activeSelf );

			Assert.True( StepUntil( () => initialized ) );
			Assert.Equal( "first-second", target.name );
			EngineHost.Reset();
			Directory.Delete( root, true );
		}
	}
}
