/*
 * Fills the point-selection window of skill creation from one badge: icon, ability flags, point
 * limit and description, then one bottom button per nonzero ability flag. Pressing an enabled
 * button records the points chosen in the description control and a selection number from 1 to 4,
 * then calls ButtonEnv. The close button sets is_end and calls CloseEnv. The popup controller
 * reads SelectNo and UsePoint afterwards.
 */
namespace PowerUp
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using WebClient.Struct;



	public class SkillCreatePointWindowCtrl : MonoBehaviour
	{
		#region [ SerializeField ]
		/// <summary>
		/// 閉じボタン
		/// </summary>
		[SerializeField] private UIButton _Close;
		/// <summary>
		/// アイテムアイコン
		/// </summary>
		[SerializeField] private GameObject _ItemIcon;
		/// <summary>
		/// 所持スキル：説明
		/// </summary>
		[SerializeField] private GameObject _SkillDiscription;
		/// <summary>
		/// 強化ポイント：なし
		/// </summary>
		[SerializeField] private GameObject _ReinforcePointLabel;
		/// <summary>
		/// 下部ボタン
		/// </summary>
		[SerializeField] private List<GameObject> _BottomButtonList;
		/// <summary>
		/// ポイントコントローラ
		/// </summary>
		[SerializeField] private ReinforcePointCtrl _ReinforcePoint;
		/// <summary>
		/// Receives the badge's four ability flags in the same order as the bottom buttons.
		/// </summary>
		[SerializeField] private ForceListCtrl ForceList;
		[SerializeField] private SkillDescriptionCtrl _DescriptionCtrl;
		#endregion



		/// <summary>
		/// 終了判定
		/// </summary>
		private bool is_end;
		/// <summary>
		/// 選択 0=なし 1=力 2=体力 3=速さ 4=器用
		/// </summary>
		private int _Select_no;
		/// <summary>
		/// Show does not reset this value, so it keeps the previous selection until a button is
		/// pressed.
		/// </summary>
		public int SelectNo { get { return _Select_no; } private set { _Select_no = value;} }
		/// <summary>
		/// 使用するポイント
		/// </summary>
		private int _UsePoint;
		/// <summary>
		/// The value is copied from the description control when a button is pressed, not when Show
		/// runs.
		/// </summary>
		public int UsePoint { get { return _UsePoint; } private set {_UsePoint = value;} }



		public void Show(WebClient.API.badgeListRespons.BaseBadgeInfo _data, int reinforcePoint, Action CloseEnv, Action ButtonEnv)
		{
			is_end = false;
			// Indexed by masterBadgeId; every lookup below reads the same entry.
			var master_emblem = GameSystem.instance.master_data_service.masterBaseBadges;

			//閉じるボタン
			EventDelegate.Set(_Close.onClick, () => {
				is_end = true;
				CloseEnv();
			});

			//エンブレムアイコン
			int master_emblem_id = _data.masterBadgeId;
			_ItemIcon.GetComponent<Common.ItemIcon>().chanageIcon(Common.ItemIcon.ItemCategory.Emblem, master_emblem_id);
			_ItemIcon.GetComponent<Common.ItemIcon>().setShadow(false);
	
			//能力
			ForceList.SetParam(
				master_emblem[master_emblem_id].struggleFlg,
				master_emblem[master_emblem_id].enduranceFlg,
				master_emblem[master_emblem_id].planaFlg,
				master_emblem[master_emblem_id].limitedFlg
				);

			//現在のポイント
			_ReinforcePoint.SetParam(master_emblem[master_emblem_id].pointLimit);

			//チェックにより使用するポイント
			int usepoint = master_emblem[master_emblem_id].pointLimit;
			// Caps the usable points at what the player holds. A pointLimit of 50 with 30 held
			// gives 30, and with 80 held it stays at 50.
			if(usepoint > reinforcePoint){
				usepoint = reinforcePoint;
			}
			// The description control starts from this capped value, and its NowPoint later
			// becomes UsePoint.
			_DescriptionCtrl.SetParam(usepoint);

			//所持スキル
			foreach(var button in _BottomButtonList){
				// Every button is reactivated first. With no points they are all greyed and
				// disabled.
				button.SetActive(true);
				if (reinforcePoint <= 0) {
					button.GetComponent<UISprite>().color = Color.gray;
					button.GetComponent<UIButton>().isEnabled = false;
				}
			}
			// With no points, the per-flag setup below is skipped, so the buttons stay grey and
			// disabled whatever the flags are.
			if (reinforcePoint <= 0) {
				// 強化ポイントなし
				_SkillDiscription.SetActive(false);
				_ReinforcePointLabel.SetActive(true);
				return;
			}
			_SkillDiscription.SetActive(true);
			_ReinforcePointLabel.SetActive(false);

			//ゲージボタン
			if (master_emblem[master_emblem_id].struggleFlg == 0) {
				// _BottomButtonList needs at least four entries, and index i maps to selection
				// i+1. A nonzero flag resets the colour to white and re-enables the button,
				// undoing any greying left by an earlier Show.
				_BottomButtonList[0].GetComponent<UISprite>().color = Color.gray;
				_BottomButtonList[0].GetComponent<UIButton>().isEnabled = false;
			}else{
				_BottomButtonList[0].GetComponent<UISprite>().color = Color.white;
				_BottomButtonList[0].GetComponent<UIButton>().isEnabled = true;
				// OnButton sets UsePoint and the selection number is set before ButtonEnv runs, so
				// the callback can read both.
				EventDelegate.Set(_BottomButtonList[0].GetComponent<UIButton>().onClick, () => {
					OnButton();
					_Select_no = 1;
					ButtonEnv();
				});
			}
			if (master_emblem[master_emblem_id].enduranceFlg == 0) {
				_BottomButtonList[1].GetComponent<UISprite>().color = Color.gray;
				_BottomButtonList[1].GetComponent<UIButton>().isEnabled = false;
				EventDelegate.Set(_BottomButtonList[1].GetComponent<UIButton>().onClick, () => {
					OnButton();
					_Select_no = 2;
					ButtonEnv();
				});
			} else {
				_BottomButtonList[1].GetComponent<UISprite>().color = Color.white;
				_BottomButtonList[1].GetComponent<UIButton>().isEnabled = true;
				EventDelegate.Set(_BottomButtonList[1].GetComponent<UIButton>().onClick, () => {
					OnButton();
					_Select_no = 2;
					ButtonEnv();
				});
			}
			if (master_emblem[master_emblem_id].planaFlg == 0) {
				_BottomButtonList[2].GetComponent<UISprite>().color = Color.gray;
				_BottomButtonList[2].GetComponent<UIButton>().isEnabled = false;
			} else {
				_BottomButtonList[2].GetComponent<UISprite>().color = Color.white;
				_BottomButtonList[2].GetComponent<UIButton>().isEnabled = true;
				EventDelegate.Set(_BottomButtonList[2].GetComponent<UIButton>().onClick, () => {
					OnButton();
					_Select_no = 3;
					ButtonEnv();
				});
			}
			if (master_emblem[master_emblem_id].limitedFlg == 0) {
				_BottomButtonList[3].GetComponent<UISprite>().color = Color.gray;
				_BottomButtonList[3].GetComponent<UIButton>().isEnabled = false;
			}else{
				_BottomButtonList[3].GetComponent<UISprite>().color = Color.white;
				_BottomButtonList[3].GetComponent<UIButton>().isEnabled = true;
				EventDelegate.Set(_BottomButtonList[3].GetComponent<UIButton>().onClick, () => {
					OnButton();
					_Select_no = 4;
					ButtonEnv();
				});
			}
		}

		/// <summary>
		/// 終了判定
		/// </summary>
		/// <returns>true=終了</returns>
		public bool isEnd()
		{
			// Returns true only after the close button has been pressed.
			return is_end;
		}



		/// <summary>
		/// ぼたん
		/// </summary>
		private void OnButton()
		{
			//キャンセルSEを鳴らす
			GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
			// NowPoint is read at press time, so changes made in the description control before
			// pressing are kept.
			_UsePoint = _DescriptionCtrl.NowPoint;
		}
	}

}
