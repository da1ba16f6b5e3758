using UnityEngine;

namespace Common
{
	/// <summary>
	/// サブステートマシンのステートの基底クラス
	/// </summary>
	public abstract class SubStateBase<TSub, TMain> : MonoBehaviour where TSub : SubStateMachineBase<TSub, TMain>
	{
		protected internal TSub state_machine_;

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
}
