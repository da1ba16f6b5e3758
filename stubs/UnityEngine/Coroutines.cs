// Part of the stand-in for the Unity engine: coroutines and what they can wait on, resumed by the player loop after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner_;
		internal IEnumerator routine_;
		internal string method_name_;
		internal readonly Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
		internal object waiting_;
		internal int yield_frame_;
		internal float resume_time_;
		internal bool done_;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds_;

		public WaitForSeconds(float seconds)
		{
			seconds_ = seconds;
		}
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>Something a coroutine waits on while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate_;

		public WaitWhile(Func<bool> predicate)
		{
			predicate_ = predicate;
		}

		public override bool keepWaiting
		{
			get { return predicate_(); }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate_;

		public WaitUntil(Func<bool> predicate)
		{
			predicate_ = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate_(); }
		}
	}

	/// <summary>A load that ends over the frames; the player loop completes it.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool done_;
		internal int done_frame_;
		internal Action complete_;

		public bool isDone
		{
			get { return done_; }
		}

		public float progress
		{
			get { return done_ ? 1f : 0f; }
		}

		public int priority { get; set; }

		public bool allowSceneActivation { get; set; } = true;

		/// <summary>Ends the operation in the frame after the one it started in.</summary>
		internal AsyncOperation(Action complete)
		{
			complete_ = complete;
			done_frame_ = Time.frameCount + 1;
			Coroutines.operations_.Add(this);
		}
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running_ = new List<Coroutine>();
		internal static readonly List<AsyncOperation> operations_ = new List<AsyncOperation>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner_ = owner;
			c.routine_ = routine;
			c.stack_.Push(routine);
			running_.Add(c);
			Advance(c);
			return c;
		}

		/// <summary>Runs the coroutine to its next wait; a nested IEnumerator runs at once and to its end before its parent goes on.</summary>
		static void Advance(Coroutine c)
		{
			while (!c.done_)
			{
				IEnumerator top = c.stack_.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done_ = true;
					return;
				}
				if (c.done_)
				{
					return;
				}
				if (!more)
				{
					c.stack_.Pop();
					if (c.stack_.Count == 0)
					{
						c.done_ = true;
						ResumeWaiters(c);
					}
					continue;
				}
				object y = top.Current;
				c.waiting_ = y;
				c.yield_frame_ = Time.frameCount;
				if (y is WaitForSeconds)
				{
					c.resume_time_ = Time.time + ((WaitForSeconds)y).seconds_;
					return;
				}
				if (y is CustomYieldInstruction || !(y is IEnumerator))
				{
					if (Ready(c, true))
					{
						continue;
					}
					return;
				}
				c.stack_.Push((IEnumerator)y);
			}
		}

		/// <summary>A coroutine that waits on one that has just ended goes on at once.</summary>
		static void ResumeWaiters(Coroutine ended)
		{
			foreach (Coroutine c in running_.ToArray())
			{
				if (!c.done_ && c.waiting_ == ended)
				{
					c.waiting_ = null;
					Advance(c);
				}
			}
		}

		static bool Ready(Coroutine c, bool same_frame)
		{
			object y = c.waiting_;
			if (y is CustomYieldInstruction)
			{
				return !((CustomYieldInstruction)y).keepWaiting;
			}
			if (y is Coroutine)
			{
				return ((Coroutine)y).done_;
			}
			if (y is AsyncOperation)
			{
				return ((AsyncOperation)y).isDone;
			}
			if (y is WaitForSeconds)
			{
				return !same_frame && Time.time >= c.resume_time_;
			}
			return !same_frame && Time.frameCount > c.yield_frame_;
		}

		/// <summary>Resumes every coroutine whose wait is over (once a frame, after Update); those whose object went inactive or was destroyed stop.</summary>
		internal static void Tick()
		{
			foreach (AsyncOperation op in operations_.ToArray())
			{
				if (Time.frameCount >= op.done_frame_ && op.allowSceneActivation)
				{
					operations_.Remove(op);
					op.complete_?.Invoke();
					op.done_ = true;
				}
			}
			foreach (Coroutine c in running_.ToArray())
			{
				if (!c.done_ && (!c.owner_ || !c.owner_.gameObject.activeInHierarchy))
				{
					c.done_ = true;
				}
				if (!c.done_ && c.yield_frame_ < Time.frameCount && Ready(c, false))
				{
					Advance(c);
				}
			}
			running_.RemoveAll(c => c.done_);
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string name)
		{
			foreach (Coroutine c in running_)
			{
				if (c.owner_ == owner && (c == coroutine || (routine != null && c.routine_ == routine) || (name != null && c.method_name_ == name)))
				{
					c.done_ = true;
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in running_)
			{
				if (ReferenceEquals(c.owner_, owner))
				{
					c.done_ = true;
				}
			}
		}

		internal static void Clear()
		{
			running_.Clear();
			operations_.Clear();
		}
	}
}
