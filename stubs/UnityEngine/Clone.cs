// Part of the stand-in for the Unity engine: Instantiate, which copies a hierarchy and the serialized fields of its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		/// <summary>Marks a field value that the engine does not serialize (the copy keeps what its constructor gave).</summary>
		static readonly object skip_ = new object();

		/// <summary>A game object (or a component's whole game object) is copied with its children as a new root object, placed where the original is; references into the copied hierarchy point at the copies. Its scripts then wake as if just loaded.</summary>
		internal static Object Clone(Object original)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (source == null)
			{
				Object copy = original.CopyObject();
				copy.name = original.name + "(Clone)";
				CopyFields(original, copy, map);
				return copy;
			}
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = source.transform.position;
			root.transform.localRotation = source.transform.rotation;
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			EngineHost.RefreshTree(root.transform);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.active_ = source.active_;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.hideFlags = source.hideFlags;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				copy.transform.SetParent(parent, false);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components_)
			{
				if (!(c is Transform) && !c.destroyed_)
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.game_object_ = copy;
					copy.components_.Add(cc);
					map[c] = cc;
				}
			}
			foreach (Transform child in source.transform.children_)
			{
				CopyTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		/// <summary>Copies the fields the engine serializes: of a script, its public and [SerializeField] fields (and enabled); of an engine component, all of its state.</summary>
		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			if (source is Behaviour)
			{
				((Behaviour)target).enabled_ = ((Behaviour)source).enabled_;
			}
			for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engine || IsSerialized(f))
					{
						object value = engine ? f.GetValue(source) : Copy(f.GetValue(source), map, 0);
						if (value != skip_)
						{
							f.SetValue(target, value);
						}
					}
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		internal static bool IsSerializable(Type type)
		{
			return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type);
		}

		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			// Any value type is returned whole, so a custom struct not marked [Serializable] is
			// copied too, along with its unserialized fields, and references inside it stay
			// shared; Unity copies only serializable structs, and only their serialized fields.
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (depth > 7)
			{
				return skip_;
			}
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object element = Copy(source.GetValue(i), map, depth + 1);
					copy.SetValue(element == skip_ ? source.GetValue(i) : element, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object element = Copy(item, map, depth + 1);
					copy.Add(element == skip_ ? item : element);
				}
				return copy;
			}
			if (!IsSerializable(type) || type.IsGenericType && type.Namespace == "System.Collections.Generic")
			{
				return skip_;
			}
			object result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f))
					{
						object v = Copy(f.GetValue(value), map, depth + 1);
						if (v != skip_)
						{
							f.SetValue(result, v);
						}
					}
				}
			}
			return result;
		}
	}
}
