/*
 * Wraps a UnityEngine.Transform for Lua. Properties forward to the wrapped transform, and parent,
 * Find and GetChildren return new wrappers, so two Lua values for one transform are separate
 * objects. The static methods are method-style Lua functions: slot 1 must hold the wrapped
 * LuaTransform, found through Utility.GetInstance, or a Lua error is raised. The remaining slots
 * are parsed by hand to cover Unity's overloads. Only after all arguments are read is the stack
 * cleared and any result pushed.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLuaHelper;
using UnityEngine;

namespace UniLuaHelper.UnityClasses
{
	[global::UniLuaBinder.Class( "UnityClasses.Transform" )]
	public class LuaTransform
	{
		/// <summary>
		/// The transform that every member forwards to, set once in the constructor.
		/// </summary>
		private global::UnityEngine.Transform	transform_;
		public LuaTransform( global::UnityEngine.Transform transform ) { this.transform_ = transform; }
		/// <summary>
		/// Kept out of the Lua binding, so scripts see only the wrapper's members.
		/// </summary>
		[global::UniLuaBinder.NotBind]
		public global::UnityEngine.Transform	transform { get { return this.transform_; } }
		public int childCount { get { return this.transform_.childCount; } }
		public global::UnityEngine.Vector3 eulerAngles { get { return this.transform_.eulerAngles; } set { this.transform_.eulerAngles = value; } }
		public global::UnityEngine.Vector3 localEulerAngles { get { return this.transform_.localEulerAngles; } set { this.transform_.localEulerAngles = value; } }
		public global::UnityEngine.Vector3 localPosition { get { return this.transform_.localPosition; } set { this.transform_.localPosition = value; } }
		public global::UnityEngine.Quaternion localRotation { get { return this.transform_.localRotation; } set { this.transform_.localRotation = value; } }
		public global::UnityEngine.Vector3 localScale { get { return this.transform_.localScale; } set { this.transform_.localScale = value; } }
		public global::UnityEngine.Vector3 lossyScale { get { return this.transform_.lossyScale; } }
		/// <summary>
		/// Getting wraps the parent in a new LuaTransform, or gives null at the root; setting null
		/// detaches the transform.
		/// </summary>
		public LuaTransform parent {
			get { return (this.transform_.parent != null) ? new LuaTransform( this.transform_.parent ) : null; }
			set { this.transform_.parent = (value != null) ? value.transform_ : null; }
		}
		public global::UnityEngine.Vector3 position { get { return this.transform_.position; } set { this.transform_.position = value; } }
		public global::UnityEngine.Quaternion rotation { get { return this.transform_.rotation; } set { this.transform_.rotation = value; } }

		public LuaTransform Find( string name )
		{
			var find_transform = this.transform_.Find( name );
			return (find_transform != null) ? new LuaTransform( find_transform ) : null;
		}
		
		/// <summary>
		/// Same lookup as Find.
		/// </summary>
		public LuaTransform FindChild( string name )
		{
			return Find( name );
		}
		
		/// <summary>
		/// Enumerating a Transform yields its direct children, and each is wrapped in a new
		/// LuaTransform.
		/// </summary>
		public LuaTransform[] GetChildren()
		{
			List< LuaTransform > children_list = new List<LuaTransform>();
			foreach( var child in this.transform_ )
			{
				children_list.Add( new LuaTransform( (Transform)child ) );
			}
			return children_list.ToArray();
		}
		
		/// <summary>
		/// Slot 2 is the target, either a wrapped LuaTransform or otherwise a Vector3 position.
		/// Slot 3 is an optional world-up vector that defaults to Vector3.up when absent or nil.
		/// </summary>
		public static int LookAt( ILuaState lua )
		{
			var instance = Utility.GetInstance( lua, 1 ) as LuaTransform;
			if( instance == null )
			{
				return lua.L_Error( 	"LookAt() is not static." );
			}

			var world_up = UnityEngine.Vector3.up;
			if( !lua.IsNoneOrNil( 3 ) )
			{
				world_up = Convert.Vector3.Get( lua, 3 );
			}
			LuaTransform luat = Utility.GetInstance( lua, 2 ) as LuaTransform;
			if( luat != null )
			{
				instance.transform_.LookAt( luat.transform_, world_up );
			}
			else
			{
				var world_position = Convert.Vector3.Get( lua, 2 );
				instance.transform_.LookAt( world_position, world_up );
			}

			lua.SetTop( 0 );
			return 0;
		}
		
		/// <summary>
		/// Takes a vector table or three numbers. These may be followed by a boolean (true for
		/// world space, false or absent for self space) or a table wrapping the LuaTransform to
		/// move relative to. For t:Translate(1, 2, 3, true) the numbers fill slots 2 to 4,
		/// arg_index becomes 5, and the move is in world space.
		/// </summary>
		public static int Translate( ILuaState lua )
		{
			var instance = Utility.GetInstance( lua, 1 ) as LuaTransform;
			if( instance == null )
			{
				return lua.L_Error( 	"Rotate() is not static." );
			}
			
			int arg_index = 2;
			UnityEngine.Vector3 translation;
			if( lua.IsTable( arg_index ) )
			{
				translation = Convert.Vector3.Get( lua, 2 );
				arg_index += 1;
			}
			else if( lua.Type( arg_index ) == LuaType.LUA_TNUMBER && lua.Type( arg_index + 1 ) == LuaType.LUA_TNUMBER && lua.Type( arg_index + 2 ) == LuaType.LUA_TNUMBER )
			{
				translation = new UnityEngine.Vector3( (float)lua.ToNumber( arg_index + 0 ), (float)lua.ToNumber( arg_index + 1 ), (float)lua.ToNumber( arg_index + 2 ) );
				arg_index += 3;
			}
			else
			{
				return TranslateArgumentError( lua );
			}
			
			Space		relative_to = Space.Self;
			LuaTransform	luatrans = null;
			if( lua.Type( arg_index ) == LuaType.LUA_TBOOLEAN )
			{
				relative_to = lua.ToBoolean( arg_index ) ? (Space.World) : (Space.Self);
			}
			else if( lua.Type( arg_index ) == LuaType.LUA_TTABLE )
			{
				// A table here must wrap a LuaTransform; any other table is an argument error.
				luatrans = Utility.GetInstance( lua, arg_index ) as LuaTransform;
				if( luatrans == null )
				{
					return TranslateArgumentError( lua );
				}
			}
			
			lua.SetTop( 0 );
			if( luatrans == null )
			{
				instance.transform_.Translate( translation, relative_to );
			}
			else
			{
				instance.transform_.Translate( translation, luatrans.transform_ );
			}
			return 0;
		}
		
		private static int TranslateArgumentError( ILuaState lua )
		{
			return lua.L_Error( "Rotate() argument error.\nOverloaded definitions\nTranslate(Vector3 translation)\nTranslate(number x, number y, number z)\nTranslate(Vector3 translation, boolean is_world)\nTranslate(number x, number y, number z, boolean is_world)\nTranslate(Vector3 translation, GameObject relative_to)\nTranslate(number x, number y, number z, GameObject relative_to)" );
		}


		/// <summary>
		/// Parses the vector like Translate, but an optional number after it selects the axis-angle
		/// form. With t:Rotate(v, 45, true), v is the axis, 45 the angle in degrees, and rotation
		/// is in world space. Without the number, the vector holds Euler angles.
		/// </summary>
		public static int Rotate( ILuaState lua )
		{
			var instance = Utility.GetInstance( lua, 1 ) as LuaTransform;
			if( instance == null )
			{
				return lua.L_Error( 	"Rotate() is not static." );
			}

			int arg_index = 2;
			UnityEngine.Vector3 translation;
			if( lua.IsTable( arg_index ) )
			{
				translation = Convert.Vector3.Get( lua, 2 );
				arg_index += 1;
			}
			else if( lua.Type( arg_index ) == LuaType.LUA_TNUMBER && lua.Type( arg_index + 1 ) == LuaType.LUA_TNUMBER && lua.Type( arg_index + 2 ) == LuaType.LUA_TNUMBER )
			{
				translation = new UnityEngine.Vector3( (float)lua.ToNumber( arg_index + 0 ), (float)lua.ToNumber( arg_index + 1 ), (float)lua.ToNumber( arg_index + 2 ) );
				arg_index += 3;
			}
			else
			{
				return RotateArgumentError( lua );
			}
			

			float angle = 0.0f;
			// The optional boolean is looked for one slot past the angle when an angle is present.
			bool is_around = lua.Type( arg_index ) == LuaType.LUA_TNUMBER;
			if( is_around )
			{
				angle = (float)lua.ToNumber( arg_index );
				arg_index += 1;
			}

			Space relative_to = Space.Self;
			if( lua.Type( arg_index ) == LuaType.LUA_TBOOLEAN )
			{
				relative_to = lua.ToBoolean( arg_index ) ? (Space.World) : (Space.Self);
			}
			
			lua.SetTop( 0 );
			if( !is_around )
			{
				instance.transform_.Rotate( translation, relative_to );
			}
			else
			{
				instance.transform_.Rotate( translation, angle, relative_to );
			}
			return 0;
		}
		
		private static int RotateArgumentError( ILuaState lua )
		{
			return lua.L_Error( "Rotate() argument error.\nOverloaded definitions\nRotate(Vector3 euler_angles)\nRotate(number x, number y, number z)\nRotate(Vector3 euler_angles, boolean is_world)\nRotate(number x, number y, number z, boolean is_world)\nRotate(Vector3 axis, number angle)\nRotate(Vector3 axis, number angle, boolean is_world)" );
		}
		
		
		/// <summary>
		/// Fixed arguments: a point, an axis and an angle in slots 2 to 4.
		/// </summary>
		public static int RotateAround( ILuaState lua )
		{
			var instance = Utility.GetInstance( lua, 1 ) as LuaTransform;
			if( instance == null )
			{
				return lua.L_Error( 	"RotateAround() is not static." );
			}
			var pos = Convert.Vector3.Get( lua, 2 );
			var axis = Convert.Vector3.Get( lua, 3 );
			var angle = (float)lua.ToNumber( 4 );
			lua.SetTop( 0 );
			instance.transform_.RotateAround( pos, axis, angle );
			return 0;
		}
		
		/// <summary>
		/// The direction is either a vector table in slot 2 or three numbers in slots 2 to 4, and
		/// the result is pushed through Convert.Vector3.
		/// </summary>
		public static int TransformDirection( ILuaState lua )
		{
			var instance = Utility.GetInstance( lua, 1 ) as LuaTransform;
			if( instance == null )
			{
				return lua.L_Error( 	"TransformDirection() is not static." );
			}
			
			UnityEngine.Vector3	direction;
			if( lua.IsTable( 2 ) )
			{
				direction = Convert.Vector3.Get( lua, 2 );
			}
			else
			{
				direction = new UnityEngine.Vector3( (float)lua.ToNumber( 2 ), (float)lua.ToNumber( 3 ), (float)lua.ToNumber( 4 ) );
			}
			
			lua.SetTop( 0 );
			Convert.Vector3.Push( lua, instance.transform_.TransformDirection( direction ) );
			return 1;
		}
		
		/// <summary>
		/// Same argument forms as TransformDirection, mapping a world direction into local space.
		/// </summary>
		public static int InverseTransformDirection( ILuaState lua )
		{
			var instance = Utility.GetInstance( lua, 1 ) as LuaTransform;
			if( instance == null )
			{
				return lua.L_Error( 	"InverseTransformDirection() is not static." );
			}
			
			UnityEngine.Vector3	direction;
			if( lua.IsTable( 2 ) )
			{
				direction = Convert.Vector3.Get( lua, 2 );
			}
			else
			{
				direction = new UnityEngine.Vector3( (float)lua.ToNumber( 2 ), (float)lua.ToNumber( 3 ), (float)lua.ToNumber( 4 ) );
			}
			
			lua.SetTop( 0 );
			Convert.Vector3.Push( lua, instance.transform_.InverseTransformDirection( direction ) );
			return 1;
		}
		
		/// <summary>
		/// Same argument forms as TransformDirection, but converts a local point to world space, so
		/// position and scale apply.
		/// </summary>
		public static int TransformPoint( ILuaState lua )
		{
			var instance = Utility.GetInstance( lua, 1 ) as LuaTransform;
			if( instance == null )
			{
				return lua.L_Error( 	"TransformPoint() is not static." );
			}
			
			UnityEngine.Vector3	position;
			if( lua.IsTable( 2 ) )
			{
				position = Convert.Vector3.Get( lua, 2 );
			}
			else
			{
				position = new UnityEngine.Vector3( (float)lua.ToNumber( 2 ), (float)lua.ToNumber( 3 ), (float)lua.ToNumber( 4 ) );
			}
			
			lua.SetTop( 0 );
			Convert.Vector3.Push( lua, instance.transform_.TransformPoint( position ) );
			return 1;
		}
		
		/// <summary>
		/// Same argument forms as TransformPoint, converting a world point into local space.
		/// </summary>
		public static int InverseTransformPoint( ILuaState lua )
		{
			var instance = Utility.GetInstance( lua, 1 ) as LuaTransform;
			if( instance == null )
			{
				return lua.L_Error( 	"InverseTransformPoint() is not static." );
			}
			
			UnityEngine.Vector3	position;
			if( lua.IsTable( 2 ) )
			{
				position = Convert.Vector3.Get( lua, 2 );
			}
			else
			{
				position = new UnityEngine.Vector3( (float)lua.ToNumber( 2 ), (float)lua.ToNumber( 3 ), (float)lua.ToNumber( 4 ) );
			}
			
			lua.SetTop( 0 );
			Convert.Vector3.Push( lua, instance.transform_.InverseTransformPoint( position ) );
			return 1;
		}
	}
}
