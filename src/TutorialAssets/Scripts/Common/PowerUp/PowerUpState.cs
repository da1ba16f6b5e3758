/*
 * Sub-state machine for the power-up menu. Initialize binds the weapon, costume, school-badge and
 * back buttons, places the character and enters PowerUpDispState, whose enter and exit show and
 * hide the info window and back button. Each button handler plays a sound through
 * main_state_machine_, gives that machine to the target state object, shows the target and then
 * hides this state.
 */
using UnityEngine;
using Common;
using WebClient;

namespace PowerUp
{
	public class PowerUpState : Common.SubStateMachineBase<PowerUpState, PartnerDetail>
	{
		[SerializeField]
		private UIButton _WeaponButton;
		[SerializeField]
		private UIButton _CostumeButton;
		[SerializeField]
		private UIButton _SchoolBadgeButton;

		[SerializeField]
		private GameObject _InfoWindow;
		[SerializeField]
		private GameObject _BackButton;

		public override void Show()
		{
			base.Show();
		}

		public override void Hide()
		{
			base.Hide();
		}

		protected override void Initialize()
		{
			Debug.Log("PowerUpState Start");

			// Set replaces existing listeners, so running Initialize again does not add duplicate
			// handlers.
			EventDelegate.Set(_WeaponButton.onClick, GotoWeapon);
			EventDelegate.Set(_CostumeButton.onClick, GotoCostume);
			EventDelegate.Set(_SchoolBadgeButton.onClick, GotoSchoolBadge);
			EventDelegate.Set(_BackButton.GetComponent<UIButton>().onClick, GotoDetail);

			main_state_machine_.RightStandingCharacter();

			// Switches to the display sub-state, whose OnEnter shows the UI.
			SetState<PowerUpDispState>();

			base.Initialize();
		}

		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		/// <summary>
		/// UI表示
		/// </summary>
		private void showUI()
		{
			// Shows the info window first and then the back button; hideUI works in the reverse
			// order.
			_InfoWindow.GetComponent<Common.MenuUIBase>().showUI();
			_BackButton.GetComponent<Common.MenuUIBase>().showUI();
		}

		/// <summary>
		/// UI非表示
		/// </summary>
		private void hideUI()
		{
			_BackButton.GetComponent<Common.MenuUIBase>().hideUI();
			_InfoWindow.GetComponent<Common.MenuUIBase>().hideUI();
		}

		/// <summary>
		/// 詳細へ
		/// </summary>
		private void GotoDetail()
		{
			//メインステートマシンのSE
			main_state_machine_.BackSE();

			//メインの状態を切り替える
			main_state_machine_.SubMainStateData.GetObjectState<CharaDetail.CharaDetailState>().SetMainStateMachine(main_state_machine_);
			main_state_machine_.SubMainStateData.GetObjectState<CharaDetail.CharaDetailState>().Show();

			//自分終了
			Hide();
		}

		/// <summary>
		/// 武器へ
		/// </summary>
		private void GotoWeapon()
		{
			//メインステートマシンのSEを鳴らす
			main_state_machine_.SelectSE();

			//武器への状態
			main_state_machine_.SubMainStateData.GetObjectState<WeaponPowerUpState>().SetMainStateMachine(main_state_machine_);
			main_state_machine_.SubMainStateData.GetObjectState<WeaponPowerUpState>().Show();

			// This state is hidden only after the target has been shown.
			Hide();

		}

		/// <summary>
		/// コスチュームへ
		/// </summary>
		private void GotoCostume()
		{
			//メインステートマシンのSEを鳴らす
			main_state_machine_.SelectSE();

			//コスチュームへの状態
			main_state_machine_.SubMainStateData.GetObjectState<CostumePowerUpState>().SetMainStateMachine(main_state_machine_);
			main_state_machine_.SubMainStateData.GetObjectState<CostumePowerUpState>().Show();

			Hide();
		}

		/// <summary>
		/// スクールバッジへ
		/// </summary>
		private void GotoSchoolBadge()
		{
			//メインステートマシンのSEを鳴らす
			main_state_machine_.SelectSE();

			//スクールバッジへの状態
			main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().SetMainStateMachine(main_state_machine_);
			main_state_machine_.SubMainStateData.GetObjectState<SchoolBadgePowerUpState>().Show();

			Hide();
		}

		/// <summary>
		/// 画像・UI表示
		/// </summary>
		public class PowerUpDispState : Common.SubStateBase<PowerUpState, PartnerDetail>
		{
			public override void OnEnter()
			{
				Debug.Log("PowerUpDispState OnEnter");

				// state_machine_ is the enclosing PowerUpState, and the nested class can call its
				// private showUI.
				state_machine_.showUI();

				base.OnEnter();
			}

			public override void OnUpdate()
			{
				base.OnUpdate();
			}

			public override void OnExit()
			{
				Debug.Log("PowerUpDispState OnExit");

				// Leaving this sub-state removes the info window and the back button from view.
				state_machine_.hideUI();

				base.OnExit();
			}
		}
	}
}
