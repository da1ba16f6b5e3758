/*
 * On the first Find, builds a map from each value type to its Push and Get converter methods by
 * reflecting over this assembly's types in one namespace. Later calls reuse the map, and an
 * unknown type returns null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UniLua;

namespace UniLuaBinder
{
	/// <summary>
	/// C#の値型とLuaのテーブルとの変換表
	/// UniLuaHelper.UnityClasses.Convertのクラス（Push(ILuaState, T), Get(ILuaState, int)）から作る
	/// </summary>
	public static class ConvertTable
	{
		private const string CONVERT_NAMESPACE = "UniLuaHelper.UnityClasses.Convert";

		public class Data
		{
			public MethodInfo push;
			public MethodInfo get;
		}

		private static Dictionary<Type, Data> table_ = null;

		public static Data Find( Type type )
		{
			if( table_ == null )
			{
				table_ = new Dictionary<Type, Data>();
				foreach( var convert in typeof(ConvertTable).Assembly.GetTypes() )
				{
					if( convert.Namespace != CONVERT_NAMESPACE )
					{
						continue;
					}
					var get = convert.GetMethod( "Get", new Type[] { typeof(ILuaState), typeof(int) } );
					if( get != null )
					{
						// Push must take the type that Get returns, so the pair is keyed by that
						// return type; a class missing either method is skipped.
						var push = convert.GetMethod( "Push", new Type[] { typeof(ILuaState), get.ReturnType } );
						if( push != null )
						{
							table_[get.ReturnType] = new Data { push = push, get = get };
						}
					}
				}
			}
			Data data;
			table_.TryGetValue( type, out data );
			return data;
		}
	}
}
