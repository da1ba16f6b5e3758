using UnityEngine;

/// <summary>
/// ステートの基底クラス
/// StateMachineBase.SetState で生成される
/// </summary>
public abstract class StateBase<T> : MonoBehaviour where T : StateMachineBase<T>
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
