// Part of the stand-in for the Unity engine: the base of every engine object, with Unity's null rules.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61,
	}

	public class Object
	{
		static int next_id_;
		int id_ = ++next_id_;
		internal bool destroyed_;
		string name_ = "";

		/// <summary>A component's name is its game object's.</summary>
		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && !ReferenceEquals(c.game_object_, null) ? c.game_object_.name : name_;
			}
			set
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.game_object_, null))
				{
					c.game_object_.name = value;
					return;
				}
				name_ = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return id_;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>A shallow copy that is a new object (its own id, not destroyed).</summary>
		internal Object CopyObject()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id_ = ++next_id_;
			copy.destroyed_ = false;
			return copy;
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return id_;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed_;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool a_null = IsNull(a);
			bool b_null = IsNull(b);
			if (a_null || b_null)
			{
				return a_null && b_null;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			Object clone = Cloner.Clone(original);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : (clone as Component)?.transform;
			t?.SetParent(parent, false);
			return clone;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj)
			{
				EngineHost.DestroyLater(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj)
			{
				EngineHost.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.dont_destroy_ = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			Array.Copy(all, result, all.Length);
			return result;
		}

		/// <summary>Active objects of the loaded scenes (and those kept with DontDestroyOnLoad) of the given type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject root in EngineHost.RootObjects)
			{
				// For Object this gives only game objects, whereas Unity would also return
				// components.
				if (type == typeof(GameObject) || type == typeof(Object))
				{
					foreach (Transform t in root.GetComponentsInChildren<Transform>())
					{
						found.Add(t.gameObject);
					}
				}
				else
				{
					foreach (Component c in root.GetComponentsInChildren(type))
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}
	}
}
