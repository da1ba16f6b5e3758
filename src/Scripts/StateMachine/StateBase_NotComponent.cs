/// <summary>
/// コンポーネントでないステートの基底クラス
/// </summary>
public abstract class StateBase_NotComponent<T> where T : StateMachineBase_NotComponent<T>
{
	protected internal T state_machine_;

	/// <summary>
	/// 入場時
	/// </summary>
	public virtual void OnEnter()
	{
	}

	/// <summary>
	/// 退場時
	/// </summary>
	public virtual void OnExit()
	{
	}

	/// <summary>
	/// 毎フレーム
	/// </summary>
	public virtual void OnUpdate()
	{
	}
}
