/*
 * Runs a possibly nested iterator as a stack, one step per Update. A yielded IEnumerator is pushed
 * and run at once. A yielded YieldInstruction holds the step for as long as its MoveNext returns
 * true. Stop, or the end of the outermost iterator, makes running false.
 */
using System.Collections;

namespace Battle.Updater
{
	/// <summary>
	/// CoroutineUpdater で動いているコルーチン(yield return すると終わるまで待つ)
	/// </summary>
	public class Coroutine : YieldInstruction
	{
		private EnumeratorStack stack_;

		public Coroutine( IEnumerator enumerator )
		{
			stack_ = new EnumeratorStack();
			stack_.enumerator_ = enumerator;
		}

		/// <summary>
		/// 動いているか(終わるか止めると false)
		/// </summary>
		public bool running
		{
			get { return stack_ != null; }
		}

		public void Stop()
		{
			stack_ = null;
		}

		public override bool MoveNext()
		{
			return running;
		}

		/// <summary>
		/// 待っているものが終わっていれば1つ進める(yield return した IEnumerator はその中を先に進める)
		/// </summary>
		public void Update()
		{
			while( stack_ != null )
			{
				YieldInstruction wait = stack_.enumerator_.Current as YieldInstruction;
				if( wait != null && wait.MoveNext() )
				{
					return;
				}
				EnumeratorStack top = stack_;
				bool step = top.enumerator_.MoveNext();
				if( stack_ == null )
				{
					// 自分の中で止められた
					return;
				}
				if( !step )
				{
					stack_ = top.previous_;
					continue;
				}
				// After the nested iterator is pushed, the loop runs it at once; when it ends, the
				// pop lets the parent continue in the same Update.
				IEnumerator nested = stack_.enumerator_.Current as IEnumerator;
				if( nested != null )
				{
					EnumeratorStack next = new EnumeratorStack();
					next.previous_ = stack_;
					next.enumerator_ = nested;
					stack_ = next;
					continue;
				}
				return;
			}
		}
	}
}
