/*
 * Runs the party edit top screen. Initialize unlocks its three team edit buttons by member count,
 * and each button opens the team edit scene with its own edit type. GotoPartnerList raises the end
 * flag that PartnerListPartyEditDispState polls to switch back to the list, and HideUI clears that
 * flag so the next poll does not switch again.
 */
using UnityEngine;

namespace PartnerList{
	public class PartyEditTop : MonoBehaviour
	{

        [SerializeField]
        private GameObject _Grid;

        [SerializeField]
        private GameObject _BackButton;

        [SerializeField]
        private GameObject _MemberList;

        [SerializeField]
        private Common.MenuUIBase LabelList;

        [SerializeField]
        private UILabel _TopLabel;

        [SerializeField]
        private UILabel _CenterLabel;

        [SerializeField]
        private UILabel _BottomLabel;

        private bool is_end;

        public void Initialize( int charaNum )
        {
            // Slot 0 is always enabled; slot 1 needs at least 2 members and slot 2 at least 5. For
            // example, a count of 3 enables slots 0 and 1 and disables slot 2.
            _Grid.GetComponent<PartyEditButtonCtrl>().SetParam( this.PushDualTeamEdit    , true , 0 );
            _TopLabel.text = "クエストや決闘で使用するチーム編成をおこないます。";
            if( charaNum < 2)
            {
                _Grid.GetComponent<PartyEditButtonCtrl>().SetParam( this.PushPhoenixTeamEdit , false , 1 );
				_CenterLabel.text = "開放条件：メンバーが2名以上必要です。";
            }
            else
            {
                _Grid.GetComponent<PartyEditButtonCtrl>().SetParam( this.PushPhoenixTeamEdit , true , 1 );
                _CenterLabel.text = "週末に開催される鳳凰星武祭のチーム編成をおこないます。";
            }
            if(charaNum < 5 )
            {
                _Grid.GetComponent<PartyEditButtonCtrl>().SetParam( this.PushGripsTeamEdit   , false , 2 );
                _BottomLabel.text = "開放条件：メンバーが5名以上必要です。";

            }
            else
            {
                _Grid.GetComponent<PartyEditButtonCtrl>().SetParam( this.PushGripsTeamEdit   , true , 2 );
                _BottomLabel.text = "月初の週末に開催される獅鷲星武祭のチーム編成をおこないます。";
            }
        }

        //仲間一覧に戻る
		public void GotoPartnerList()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
			PartnerParam._PartnerScene = PartnerParam.PartnerScene.PartnerList;
            // GotoPartyEdit disabled the list buttons when leaving the list, so they are enabled
            // again before returning.
            _MemberList.GetComponent<CharaInfoTop>().AllButtonActive(true);
            // Read through IsEndCheck by PartnerListPartyEditDispState, which then returns through
            // the initialize state to the list.
            is_end = true;
        }

        public void ShowUI()
        {
			this._Grid.GetComponent<Common.MenuUIBase>().showUI(null);
			this._BackButton.GetComponent<Common.MenuUIBase>().showUI(null);
            this.LabelList.showUI(null);
        }

		public void HideUI()
        {
			this._Grid.GetComponent<Common.MenuUIBase>().hideUI(null);
			this._BackButton.GetComponent<Common.MenuUIBase>().hideUI(null);
            this.LabelList.hideUI(null);
            is_end = false;
        }

        public void PushDualTeamEdit()
        {
           // Edit types 0, 1 and 2 match the button slots set in Initialize.
           DualParam(0);
        }

        public void PushPhoenixTeamEdit()
        {
            DualParam(1);
        }

        public void PushGripsTeamEdit()
        {
            DualParam(2);
        }

        public bool IsEndCheck()
        {
            return is_end;
        }

        private void DualParam( int _Type )
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "next", null, false, 0);
            var editSetting				= new TeamEditSetting();
            // The team edit scene gets PartnerList as the scene to return to, along with the edit
            // type.
            editSetting.scene_name_	    = SceneName.PartnerList;
            editSetting.edit_type_		= _Type;
            GameSystem.instance.scene_manager.NextScene(SceneName.TeamEdit, null , editSetting);
        }

	}
}
