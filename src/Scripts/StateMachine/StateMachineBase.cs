/*
 * Runs one state component at a time on the machine's own GameObject. SetState exits and destroys
 * the old state, then adds and enters the new one, and Update forwards every frame to the current
 * state.
 */
using UnityEngine;

/// <summary>
/// ステートマシンの基底クラス
/// ステートは同じオブジェクトに追加するコンポーネント
/// </summary>
public abstract class StateMachineBase<T> : MonoBehaviour where T : StateMachineBase<T>
{
	private StateBase<T> state_;

	/// <summary>
	/// ステートを切り替える
	/// </summary>
	public void SetState<TState>() where TState : StateBase<T>
	{
		if( state_ != null )
		{
			StateBase<T> prev = state_;
			// state_ is cleared first so it never points at the leaving state while that state's
			// OnExit runs.
			state_ = null;
			prev.OnExit();
			Destroy( prev );
		}

		TState next = gameObject.AddComponent<TState>();
		next.state_machine_ = (T)this;
		state_ = next;
		next.OnEnter();
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		if( state_ != null )
		{
			state_.OnUpdate();
		}
	}

	protected virtual void OnDestroy()
	{
	}
}
