using System;
using Gacha2.States;

namespace Gacha2
{
	/// <summary>
	/// ガシャ画面のステートマシン
	/// </summary>
	public class StateMachine : StateMachineBase<StateMachine>
	{
		public Gacha2Scene scene;
		[NonSerialized] public int drawGachaId;
		[NonSerialized] public int drawGachaCount;
		[NonSerialized] public bool drawGachaBonus;
		[NonSerialized] public Action openPopupAction;

		protected override void Start()
		{
			SetState<ListAPIState>();
		}

		/// <summary>
		/// ガシャを引く
		/// </summary>
		public void DrawGacha(int id, int count, bool bonus)
		{
			drawGachaId = id;
			drawGachaCount = count;
			drawGachaBonus = bonus;
			SetState<DrawAPIState>();
		}

		/// <summary>
		/// ポップアップを開く（閉じたら action の中でステートを戻す）
		/// </summary>
		public void OpenPopup(Action action)
		{
			openPopupAction = action;
			SetState<PopupState>();
		}
	}
}
