/*
 * The idle state of the power-up screen. It registers onBack on the Android back key and checks
 * two things each frame. When the sort window finishes, it closes the window and restores the
 * scroll view's depth. It then stores the picked row into _sortNo, _charaFilter or _distanceFilter
 * according to _sortType, and WeaponPowerUpDispInitState rebuilds the grid. When the grid reports
 * a weapon drop, the buttons are disabled and WeaponPowerUpAlertState asks for confirmation.
 */
using UnityEngine;
using TrainingSelect_Present;
using Common;
using TrainingSelect_Common;

namespace TrainingSelect_PowerUp
{
    using PresentGridTop = TrainingSelect_Present.PresentGridTop;
    public partial class WeaponPowerUpState : SubStateMachineBase<WeaponPowerUpState, TrainingSelect>
    {
        public class WeaponPowerUpDispState : SubStateBase<WeaponPowerUpState, TrainingSelect>
        {
            public override void OnEnter()
            {
                Debug.Log("WeaponPowerUpDispState OnEnter");
                // Cached so OnUpdate does not look up the component every frame.
                _sortCtrl = state_machine_.objList["SortWindow_Single"].GetComponent<SortWindow_Single>();

                GameSystem.instance.android_backkey.Reset();
                GameSystem.instance.android_backkey.SetEvent(state_machine_.onBack);
                state_machine_.main_state_machine_.WeaponDefaultMove();
                base.OnEnter();
            }

            public override void OnUpdate()
            {
                // ソートセレクト
                if (_sortCtrl.IsEnd())
                {
                    // ソートを消し、スクロールビューを見れるようにする
                    state_machine_.objList["SortWindow_Single"].SetActive(false);
                    // Depth 3 brings the grid back; OpenSortWindow had set it to 0.
                    state_machine_._ScrollView.GetComponent<UIPanel>().depth = 3;
                    // Cleared so the finished flag is not seen again after re-entering.
                    _sortCtrl.SetEnd(false);

                    // The picked row goes to whichever field the opening button chose through
                    // _sortType.
                    if (state_machine_._sortType == 0)
                    {
                        state_machine_._sortNo = _sortCtrl.GetLineSortID();
                    }
                    else if (state_machine_._sortType == 1)
                    {
                        state_machine_._charaFilter = _sortCtrl.GetLineSortID();
                    }
                    else
                    {
                        state_machine_._distanceFilter = _sortCtrl.GetLineSortID();
                    }
                    // アンドロイドバックキー登録リセット
                    GameSystem.instance.android_backkey.Reset();
                    state_machine_.SetState<WeaponPowerUpDispInitState>();
                }
                // プレゼントが選択された
                else if (state_machine_._GridTop.GetDropState == PresentGridTop.PresentDrop.Weapon)
                {
                    // アンドロイドバックキー登録リセット
                    GameSystem.instance.android_backkey.Reset();
                    // ボタン停止
                    state_machine_.ButtonEnable(false);
                    // 確認画面へ
                    state_machine_.SetState<WeaponPowerUpAlertState>();
                }

                base.OnUpdate();
            }

            private SortWindow_Single _sortCtrl;
        }
    }

}
