// Part of the stand-in for the Unity engine: game objects and their components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components_ = new List<Component>();
		internal Transform transform_;
		internal bool active_ = true;
		internal bool asset_;
		internal bool dont_destroy_;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			asset_ = asset;
			transform_ = new Transform();
			transform_.game_object_ = this;
			components_.Add(transform_);
			if (!asset)
			{
				EngineHost.AddRoot(this);
			}
		}

		public Transform transform
		{
			get { return transform_; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public bool activeSelf
		{
			get { return active_; }
		}

		/// <summary>Active itself and all its parents, in a loaded scene (a prefab asset is never active in the hierarchy).</summary>
		public bool activeInHierarchy
		{
			get { return ActiveChain && !IsAsset; }
		}

		internal bool ActiveChain
		{
			get { return active_ && (transform_.parent_ == null || transform_.parent_.gameObject.ActiveChain); }
		}

		internal bool IsAsset
		{
			get { return transform_.root.gameObject.asset_; }
		}

		public void SetActive(bool value)
		{
			if (active_ == value || destroyed_)
			{
				return;
			}
			active_ = value;
			EngineHost.RefreshTree(transform_);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			int before = components_.Count;
			Component c = AddComponentQuiet(type);
			foreach (Component added in components_.GetRange(before, components_.Count - before))
			{
				EngineHost.RefreshComponent(added);
			}
			return c;
		}

		/// <summary>Adds a component without running its messages (for building and cloning).</summary>
		internal Component AddComponentQuiet(Type type)
		{
			if (type == typeof(Transform))
			{
				return transform_;
			}
			// Only the first type named by each RequireComponent is added here. Unity's attribute
			// can name up to three types, and the engine adds all of them.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.m_Type0) == null)
				{
					AddComponentQuiet(r.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.game_object_ = this;
			components_.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components_)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed_)
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components_)
			{
				if (c.GetType().Name == type && !c.destroyed_)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return Cast<T>(GetComponents(typeof(T)));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components_)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed_)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(typeof(T), includeInactive);
			return all.Length > 0 ? (T)(object)all[0] : default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(transform_, type, includeInactive, found, true);
			return found.ToArray();
		}

		/// <summary>The object's components and its active children's (the object itself is searched active or not, as the game's
		/// model and effect builders rely on: they search an object that they have just made inactive).</summary>
		static void Collect(Transform t, Type type, bool includeInactive, List<Component> found, bool root)
		{
			if (!includeInactive && !root && !t.gameObject.active_)
			{
				return;
			}
			found.AddRange(t.gameObject.GetComponents(type));
			foreach (Transform child in t.children_.ToArray())
			{
				Collect(child, type, includeInactive, found, false);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform_; t != null; t = t.parent_)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null && t.gameObject.ActiveChain)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			for (Transform t = transform_; t != null; t = t.parent_)
			{
				if (includeInactive || t.gameObject.ActiveChain)
				{
					found.AddRange(t.gameObject.GetComponents(typeof(T)));
				}
			}
			return Cast<T>(found.ToArray());
		}

		static T[] Cast<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				result[i] = (T)(object)components[i];
			}
			return result;
		}

		/// <summary>An active object by name, or by path from a root object ("Root/Child").</summary>
		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			foreach (GameObject root in EngineHost.RootObjects)
			{
				if (!root.activeInHierarchy)
				{
					continue;
				}
				if (path.Contains("/"))
				{
					int slash = path.IndexOf('/');
					if (root.name == path.Substring(0, slash))
					{
						Transform t = root.transform.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy)
						{
							return t.gameObject;
						}
					}
					continue;
				}
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					if (t.name == path)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls the method of that name, with no argument or with the value, on every script of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components_.ToArray())
				{
					if (c is MonoBehaviour && !c.destroyed_)
					{
						received |= Messages.Send(c, methodName, value);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// The options argument is ignored. Each object gets its message with DontRequireReceiver,
		/// so no error is logged when nothing receives it. Under RequireReceiver, Unity logs an
		/// error when no receiver is found.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Transform t in GetComponentsInChildren<Transform>())
			{
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject game_object_;

		public GameObject gameObject
		{
			get { return game_object_; }
		}

		public Transform transform
		{
			get { return game_object_.transform_; }
		}

		public string tag
		{
			get { return game_object_.tag; }
			set { game_object_.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return game_object_.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return game_object_.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return game_object_.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return game_object_.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return game_object_.GetComponents(type);
		}

		public T GetComponentInChildren<T>()
		{
			return game_object_.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return game_object_.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return game_object_.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return game_object_.GetComponentsInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return game_object_.GetComponentsInChildren(type, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return game_object_.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return game_object_.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			game_object_.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			game_object_.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			game_object_.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			game_object_.BroadcastMessage(methodName, value, options);
		}
	}

	/// <summary>Finds and calls the engine's messages (Awake, Update, OnClick ...) by reflection, declared at any access level, also in base classes.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache_ = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int arity)
		{
			MethodInfo found;
			if (cache_.TryGetValue((type, name, arity), out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == arity && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
			}
			cache_[(type, name, arity)] = found;
			return found;
		}

		/// <summary>Calls the message with no argument; an exception is logged, as the engine does, and the frame goes on.</summary>
		internal static object Call(Object target, string name)
		{
			MethodInfo m = Find(target.GetType(), name, 0);
			return m == null ? null : Invoke(target, m, new object[0]);
		}

		internal static bool Send(Object target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, 1);
			if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
			{
				Invoke(target, m, new object[] { value });
				return true;
			}
			m = Find(target.GetType(), name, 0);
			if (m != null)
			{
				Invoke(target, m, new object[0]);
				return true;
			}
			return false;
		}

		internal static object Invoke(Object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}
}
