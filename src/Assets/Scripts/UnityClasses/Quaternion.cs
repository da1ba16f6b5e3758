/*
 * Exposes UnityEngine.Quaternion operations to Lua as static functions. Each reads its arguments
 * from stack slots 1 upward and converts quaternions and vectors through Convert. It then clears
 * the stack with SetTop(0), pushes a single result and returns 1 as its count.
 */
using System;
using UniLua;
using UniLuaHelper;
using UnityEngine;

namespace UniLuaHelper.UnityClasses
{
	[global::UniLuaBinder.Class( "UnityClasses.Quaternion" )]
	public class Quaternion
	{
		public Quaternion()
		{
			return;
		}
		
		public static int Angle( ILuaState lua )
		{
			var a = Convert.Quaternion.Get( lua, 1 );
			var b = Convert.Quaternion.Get( lua, 2 );
			lua.SetTop( 0 );
			lua.PushNumber( UnityEngine.Quaternion.Angle( a, b ) );
			return 1;
		}
		
		public static int AngleAxis( ILuaState lua )
		{
			float angle = (float)lua.ToNumber( 1 );
			var axis = Convert.Vector3.Get( lua, 2 );
			
			lua.SetTop( 0 );
			Convert.Quaternion.Push( lua, UnityEngine.Quaternion.AngleAxis( angle, axis ) );
			return 1;
		}
		
		public static int Dot( ILuaState lua )
		{
			var a = Convert.Quaternion.Get( lua, 1 );
			var b = Convert.Quaternion.Get( lua, 2 );
			lua.SetTop( 0 );
			lua.PushNumber( UnityEngine.Quaternion.Dot( a, b ) );
			return 1;
		}
		
		/// <summary>
		/// A table in slot 1 is read as a Vector3. Otherwise up to three numbers are read and any
		/// missing ones stay 0, so Euler(90) equals Euler(90, 0, 0).
		/// </summary>
		public static int Euler( ILuaState lua )
		{
			UnityEngine.Quaternion q;
			if( lua.IsTable( 1 ) )
			{
				q = UnityEngine.Quaternion.Euler( Convert.Vector3.Get( lua, 1 ) );
			}
			else
			{
				float x = 0, y = 0, z = 0;
				if( 1 <= lua.GetTop() )
				{
					x = (float)lua.ToNumber( 1 );
					if( 2 <= lua.GetTop() )
					{
						y = (float)lua.ToNumber( 2 );
						if( 3 <= lua.GetTop() )
						{
							z = (float)lua.ToNumber( 3 );
						}
					}
				}
				q = UnityEngine.Quaternion.Euler( x, y, z );
			}
			
			lua.SetTop( 0 );
			Convert.Quaternion.Push( lua, q );
			return 1;
		}
		
		public static int LookRotation( ILuaState lua )
		{
			UnityEngine.Quaternion q;
			var	forward = Convert.Vector3.Get( lua, 1 );
			// With only a forward argument, Unity's default up direction is used; a second
			// argument is read as the up vector.
			if( lua.GetTop() <= 1 )
			{
				q = UnityEngine.Quaternion.LookRotation( forward );
			}
			else
			{
				var	upwards = Convert.Vector3.Get( lua, 2 );
				q = UnityEngine.Quaternion.LookRotation( forward, upwards );
			}
			
			lua.SetTop( 0 );
			Convert.Quaternion.Push( lua, q );
			return 1;
		}
		
		public static int Slerp( ILuaState lua )
		{
			var a = Convert.Quaternion.Get( lua, 1 );
			var b = Convert.Quaternion.Get( lua, 2 );
			float p = (float)lua.ToNumber( 3 );
			
			lua.SetTop( 0 );
			Convert.Quaternion.Push( lua, UnityEngine.Quaternion.Slerp( a, b, p ) );
			return 1;
		}
		

		public static int ToEulerAngles( ILuaState lua )
		{
			var q = Convert.Quaternion.Get( lua, 1 );
			lua.SetTop( 0 );
			Convert.Vector3.Push( lua, q.eulerAngles );
			return 1;
		}

		
		/// <summary>
		/// Pushes Unity's product q1 * q2; argument order matters because quaternion multiplication
		/// is not commutative.
		/// </summary>
		public static int MultiQuaternion( ILuaState lua )
		{
			var q1 = Convert.Quaternion.Get( lua, 1 );
			var q2 = Convert.Quaternion.Get( lua, 2 );
			
			lua.SetTop( 0 );
			Convert.Quaternion.Push( lua, q1 * q2 );
			return 1;
		}
		
		/// <summary>
		/// Pushes v rotated by q.
		/// </summary>
		public static int MultiVector3( ILuaState lua )
		{
			var q = Convert.Quaternion.Get( lua, 1 );
			var v = Convert.Vector3.Get( lua, 2 );
			
			lua.SetTop( 0 );
			Convert.Vector3.Push( lua, q * v );
			return 1;
		}
	}
}
