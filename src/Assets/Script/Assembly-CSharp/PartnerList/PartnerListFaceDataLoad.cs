/*
 * Creates character face icons under a parent grid and turns them into buttons that open the
 * partner detail scene. SetFaceData adds an icon and remembers it. SetEnableFace then shows that
 * same icon again with a level, an icon type and a tap handler, so the calls pair up per
 * character. isNext turns true once a tap has started the scene change.
 */
using UnityEngine;
using System.Collections.Generic;


namespace PartnerList{
	public class PartnerListFaceDataLoad : MonoBehaviour
	{

		#region 内部変数
		List<WebClient.Struct.Character> _characterData = new List<WebClient.Struct.Character>();

		/// <summary>
		/// The icon most recently created by SetFaceData, and the target of SetEnableFace.
		/// </summary>
		private GameObject	_data;

		private bool	is_next;


		#endregion

		[SerializeField]
		private GameObject	_Parent;

		[SerializeField]
		private GameObject	_FaceData;
		#region 公開変数

		public List<WebClient.Struct.Character> characterData{ set { _characterData = value; } }

		public bool isNext{ get { return is_next; } }



		#endregion
		#region メソッド
		/**
		 * 顔アイコンの設置
		 */
		public void SetFaceData( int CharaID , string name )
		{

			// Cleared on every new icon, so isNext only reports taps made after the icons were
			// built.
			is_next = false;

			_data					= NGUITools.AddChild( _Parent , _FaceData);
			// Names are one less than the id; for example, character id 3 gives "FaceIcon_2".
			_data.name				= "FaceIcon_" + (CharaID -1 );

			// This first Show passes level -1 and no callback; SetEnableFace repeats Show with the
			// real values.
			_data.GetComponent<CharacterIconCtrl>().Show( CharaID , -1 , CharacterIconCtrl.CharaIconType.NONE , null);
		}

		/**
		 * 顔アイコンの表示を実行
		 */
		public void SetEnableFace( int id , int lv , CharacterIconCtrl.CharaIconType type )
		{
			// The tap handler captures this id, so each icon opens its own character.
			_data.GetComponent<CharacterIconCtrl>().Show( id , lv , type , 
			    ()=> 
		        {
					PartnerDetail.CharacterData	= _characterData;
					PartnerDetail.CharaId			= id;
					GameSystem.instance.cri_manager.PlaySE("common_se", "next", null, false, 0);
					GameSystem.instance.scene_manager.NextScene(SceneName.PartnerDetail, null);

                    // Disables every button in the grid so no second tap starts another scene
                    // change; PartnerListListDispState also disables the top screen buttons once
                    // is_next is set.
                    UIGrid ui = _Parent.GetComponent<UIGrid>();
                    ui.GetChildList().ForEach(p=>
                                              { 
                                                  if( p.GetComponent<UIButton>() )
                                                  {
                                                      p.GetComponent<UIButton>().isEnabled = false;
                                                  }
                                              });
					is_next = true;
		       	}
			);
		}
		#endregion

	}
}
