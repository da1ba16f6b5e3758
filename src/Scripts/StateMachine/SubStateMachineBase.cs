/*
 * Base for a sub state machine that is shown and hidden under a parent machine and runs one state
 * component at a time on its own game object. SetState swaps that component, and Update forwards
 * each frame to it while the object is active. Show reactivates the object before calling
 * Initialize.
 */
using UnityEngine;

namespace Common
{
	/// <summary>
	/// 親ステートマシンの下で表示・非表示を切り替えるサブステートマシン
	/// </summary>
	public abstract class SubStateMachineBase<TSub, TMain> : MonoBehaviour where TSub : SubStateMachineBase<TSub, TMain>
	{
		protected internal TMain main_state_machine_;
		protected SubStateData sub_state_data_;
		private SubStateBase<TSub, TMain> state_;

		/// <summary>
		/// 親ステートマシンの設定
		/// </summary>
		public void SetMainStateMachine( TMain main_state_machine )
		{
			main_state_machine_ = main_state_machine;
		}

		/// <summary>
		/// サブステートのデータの設定
		/// </summary>
		public void SetSubStateData( SubStateData sub_state_data )
		{
			sub_state_data_ = sub_state_data;
		}

		/// <summary>
		/// ステートを切り替える
		/// </summary>
		public void SetState<TState>() where TState : SubStateBase<TSub, TMain>
		{
			// The outgoing state leaves state_ before its OnExit runs and is then destroyed, which
			// Unity carries out at the end of the frame.
			if( state_ != null )
			{
				SubStateBase<TSub, TMain> prev = state_;
				state_ = null;
				prev.OnExit();
				Destroy( prev );
			}

			TState next = gameObject.AddComponent<TState>();
			// The machine reference is set before OnEnter so the new state can reach its machine
			// there; the cast relies on the subclass passing itself as TSub.
			next.state_machine_ = (TSub)this;
			state_ = next;
			next.OnEnter();
		}

		/// <summary>
		/// 表示を開始する
		/// </summary>
		public virtual void Show()
		{
			gameObject.SetActive( true );
			Initialize();
		}

		/// <summary>
		/// 表示を終了する
		/// </summary>
		public virtual void Hide()
		{
			gameObject.SetActive( false );
		}

		/// <summary>
		/// 初期化(表示開始時)
		/// </summary>
		protected virtual void Initialize()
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
}
