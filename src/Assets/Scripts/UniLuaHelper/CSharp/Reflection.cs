/*
 * Wraps any C# object so Lua can read and write its public fields and properties by name. Bind
 * builds the wrapper from a Lua argument. BindComponent finds a type by name across the loaded
 * assemblies and wraps that component of a GameObject. Get and Set look members up on the wrapped
 * object's runtime type, with fields checked before properties; an unknown name raises a Lua
 * error.
 */
using System;
using System.Reflection;
using UniLua;

namespace UniLuaHelper.CSharp
{
	/// <summary>
	/// LuaからC#のオブジェクトのフィールド・プロパティを名前で読み書きする（UniLuaGlue.CSharp.Reflectionでバインド）
	/// </summary>
	[UniLuaBinder.Class( "CSharp.Reflection" )]
	public class Reflection
	{
		private object instance_;

		public Reflection( object instance )
		{
			instance_ = instance;
		}

		// CSharp.Reflection.Bind(object)
		public static int Bind( ILuaState lua )
		{
			object instance = Utility.GetInstance( lua, 1 );
			// The stack is cleared so the pushed wrapper is the only return value.
			lua.SetTop( 0 );
			Utility.PushInstance( lua, typeof(Reflection), instance != null ? new Reflection( instance ) : null );
			return 1;
		}

		// ゲームオブジェクトのコンポーネント（型名で指定）をバインドする
		public static Reflection BindComponent( UnityClasses.GameObject game_object, string type_name )
		{
			if( game_object == null )
			{
				return null;
			}
			// The first assembly that defines type_name decides. If the GameObject lacks that
			// component, null is returned without searching further, and Assembly.GetType needs
			// the full namespace-qualified name.
			foreach( var assembly in AppDomain.CurrentDomain.GetAssemblies() )
			{
				Type type = assembly.GetType( type_name );
				if( type != null )
				{
					var component = game_object.GetInstance().GetComponent( type );
					return component != null ? new Reflection( component ) : null;
				}
			}
			return null;
		}

		// reflection:Get(name)
		public static int Get( ILuaState lua )
		{
			var self = Utility.GetInstance( lua, 1 ) as Reflection;
			if( self == null )
			{
				return lua.L_Error( "Get() is not static." );
			}
			string name = lua.ToString( 2 );
			lua.SetTop( 0 );
			Type type = self.instance_.GetType();
			// GetField and GetProperty without binding flags find only public members.
			FieldInfo field = type.GetField( name );
			if( field != null )
			{
				Utility.PushObject( lua, field.GetValue( self.instance_ ), field.FieldType );
				return 1;
			}
			PropertyInfo property = type.GetProperty( name );
			if( property != null && property.CanRead )
			{
				Utility.PushObject( lua, property.GetValue( self.instance_, null ), property.PropertyType );
				return 1;
			}
			return lua.L_Error( "Get() {0}.{1} is not found.", type.FullName, name );
		}

		// reflection:Set(name, value)
		public static int Set( ILuaState lua )
		{
			var self = Utility.GetInstance( lua, 1 ) as Reflection;
			if( self == null )
			{
				return lua.L_Error( "Set() is not static." );
			}
			string name = lua.ToString( 2 );
			Type type = self.instance_.GetType();
			FieldInfo field = type.GetField( name );
			PropertyInfo property = type.GetProperty( name );
			if( field != null )
			{
				// The value at stack index 3 is converted to the member's type. A field wins over
				// a property of the same name, and read-only properties fall through to the error.
				field.SetValue( self.instance_, Utility.ToParameter( lua, 3, field.FieldType ) );
			}
			else if( property != null && property.CanWrite )
			{
				property.SetValue( self.instance_, Utility.ToParameter( lua, 3, property.PropertyType ), null );
			}
			else
			{
				return lua.L_Error( "Set() {0}.{1} is not found.", type.FullName, name );
			}
			lua.SetTop( 0 );
			return 0;
		}
	}
}
