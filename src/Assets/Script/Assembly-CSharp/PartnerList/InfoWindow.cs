/*
 * Places a face icon for each character entry with a positive id. Entries that the master data
 * confirms and that are enabled get their icon turned on with level and a NEW mark, and are
 * counted in CharaNum. PartyEditTop's unlock checks read that count.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PartnerList{
    public class InfoWindow : MonoBehaviour
    {
        #region 非公開変数
        [SerializeField]
		private PartnerListFaceDataLoad _PartnerListFaceDataLoad;

		[SerializeField]
        private GameObject _Grid;

		private int		_CharaNum;
		#endregion

		#region 公開変数
		/**
          * 表示しているキャラの数を渡す
          */
		public int	CharaNum{ get { return this._CharaNum; } }

		public bool isNext { get { return _PartnerListFaceDataLoad.isNext; } }
		#endregion

        #region メソッド
		/**
		  * Awake
		  */
		private void Awake()
		{
			// Replaces any inspector value with the component on _Grid, so _Grid must carry a
			// PartnerListFaceDataLoad.
			_PartnerListFaceDataLoad =  _Grid.GetComponent<PartnerListFaceDataLoad>();
		}

		/**
		 * 顔アイコン配置
		 */
		public void SetFaceData(List<WebClient.Struct.Character> _data )
		{
			//キャラデータの取得
			MasterCharacters chara_data_ =  GameSystem.instance.master_data_service.masterCharacters;

			_PartnerListFaceDataLoad.characterData = _data;

            foreach( var data in _data )
            {
                if(data.characterId <= 0)
                {
                    continue;
                }
                // Creates a new icon; SetEnableFace below acts on the most recently created icon,
                // so these two calls must stay in this order.
                _PartnerListFaceDataLoad.SetFaceData( chara_data_[data.characterId].characterId , chara_data_[data.characterId].characterFirstName );
                if( chara_data_[ data.characterId ].characterId == data.characterId && data.enabled == 1 )
                {
                    // Never reset, so a second SetFaceData call adds to the earlier count.
                    ++this._CharaNum; //入手している仲間の数

                    CharacterIconCtrl.CharaIconType DispIconType = CharacterIconCtrl.CharaIconType.NONE;

                    if (data.newFlag == 1)
                    {
						DispIconType = CharacterIconCtrl.CharaIconType.NEW;
                    }

					this._PartnerListFaceDataLoad.SetEnableFace(data.characterId ,data.level, DispIconType);
                }
            }
			// Enabling the grid lets it arrange the icons added above.
			this._Grid.GetComponent<UIGrid>().enabled = true;
		}

        #endregion
    }
}
