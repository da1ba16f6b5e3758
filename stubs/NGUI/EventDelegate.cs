// Part of the NGUI stand-in: EventDelegate, the callback that NGUI's event lists (onClick, onChange, onFinished ...) hold.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A callback held by an event list: a delegate, or a target and the name of one of its methods (called by reflection, with parameters).
/// </summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// A value handed to the method: a fixed value, or an object.
	/// </summary>
	[System.Serializable]
	public class Parameter
	{
		public Object obj;
		[System.NonSerialized] object value_;

		public Parameter()
		{
		}

		public Parameter(object value)
		{
			value_ = value;
		}

		public object value
		{
			get
			{
				if (value_ != null)
				{
					return value_;
				}
				return obj;
			}
		}
	}

	[SerializeField] MonoBehaviour target_;
	[SerializeField] string method_name_;
	[SerializeField] Parameter[] parameters_;
	Callback callback_;
	MethodInfo method_;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback callback)
	{
		callback_ = callback;
		if (callback != null)
		{
			target_ = callback.Target as MonoBehaviour;
			method_name_ = callback.Method.Name;
		}
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		target_ = target;
		method_name_ = methodName;
	}

	public MonoBehaviour target
	{
		get
		{
			return target_;
		}
		set
		{
			target_ = value;
			callback_ = null;
			method_ = null;
			parameters_ = null;
		}
	}

	public string methodName
	{
		get
		{
			return method_name_;
		}
		set
		{
			method_name_ = value;
			callback_ = null;
			method_ = null;
			parameters_ = null;
		}
	}

	/// <summary>
	/// Points the delegate at that method of target.
	/// </summary>
	public void Set(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	/// <summary>
	/// One entry for each parameter of the target's method.
	/// </summary>
	public Parameter[] parameters
	{
		get
		{
			Resolve();
			return parameters_;
		}
	}

	void Resolve()
	{
		if (callback_ != null || method_ != null || (object)target_ == null || string.IsNullOrEmpty(method_name_))
		{
			return;
		}
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type type = target_.GetType(); type != null && method_ == null; type = type.BaseType)
		{
			method_ = type.GetMethod(method_name_, flags);
		}
		if (method_ == null)
		{
			Debug.LogError("EventDelegate: " + target_.GetType() + " has no method " + method_name_);
			return;
		}
		int count = method_.GetParameters().Length;
		if (parameters_ == null || parameters_.Length != count)
		{
			parameters_ = new Parameter[count];
			for (int i = 0; i < count; ++i)
			{
				parameters_[i] = new Parameter();
			}
		}
	}

	/// <summary>
	/// Calls the callback; false when there is none to call.
	/// </summary>
	public bool Execute()
	{
		if (callback_ != null)
		{
			callback_();
			return true;
		}
		Resolve();
		if (method_ == null || target_ == null)
		{
			return false;
		}
		var args = new object[parameters_.Length];
		for (int i = 0; i < args.Length; ++i)
		{
			args[i] = parameters_[i] != null ? parameters_[i].value : null;
		}
		method_.Invoke(method_.IsStatic ? null : target_, args);
		return true;
	}

	public override bool Equals(object other)
	{
		var del = other as EventDelegate;
		if (del == null)
		{
			return false;
		}
		if (callback_ != null && del.callback_ != null)
		{
			return callback_.Equals(del.callback_);
		}
		return (object)target_ == (object)del.target_ && method_name_ == del.method_name_ && callback_ == null && del.callback_ == null;
	}

	public override int GetHashCode()
	{
		return method_name_ != null ? method_name_.GetHashCode() : 0;
	}

	/// <summary>
	/// Calls the delegates that the list holds when it is called, in order; one that an earlier one removed is skipped.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (var del in list.ToArray())
		{
			if (del != null && list.Contains(del))
			{
				del.Execute();
			}
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		var del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		var del = new EventDelegate(callback);
		Add(list, del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list != null && del != null && !list.Contains(del))
		{
			list.Add(del);
		}
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return Remove(list, new EventDelegate(callback));
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate del)
	{
		return list != null && list.Remove(del);
	}
}
