using System;

/// <summary>
/// コンポーネントでないステートマシンの基底クラス
/// 持ち主が Update と Dispose を呼ぶ
/// </summary>
public abstract class StateMachineBase_NotComponent<T> : IDisposable where T : StateMachineBase_NotComponent<T>
{
	private StateBase_NotComponent<T> state_;

	/// <summary>
	/// ステートを切り替える
	/// </summary>
	public void SetState<TState>() where TState : StateBase_NotComponent<T>, new()
	{
		if( state_ != null )
		{
			StateBase_NotComponent<T> prev = state_;
			state_ = null;
			prev.OnExit();
		}

		TState next = new TState();
		next.state_machine_ = (T)this;
		state_ = next;
		next.OnEnter();
	}

	/// <summary>
	/// 毎フレーム
	/// </summary>
	public void Update()
	{
		if( state_ != null )
		{
			state_.OnUpdate();
		}
	}

	/// <summary>
	/// 現在のステートを終了する
	/// </summary>
	public void Dispose()
	{
		if( state_ != null )
		{
			StateBase_NotComponent<T> prev = state_;
			state_ = null;
			prev.OnExit();
		}
	}
}
