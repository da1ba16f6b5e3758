/*
 * Shows the main team's faces for cheer selection. Each face is dimmed unless its character id
 * appears in the cheer id list. Filling stops at the first empty slot.
 */
using System.Collections.Generic;
using UnityEngine;
using WebClient.Struct;

namespace TeamEdit
{
	//	応援設定用のキャラクターアイコン情報
	public class CheerCharacterInformationItem : MonoBehaviour
	{

		//	----------------------------------------------
		//	public

		//	編成情報から顔アイコンをセットする
		public void setIcon( PartyData in_team_data, int[] in_cheer_chara_id_list)
		{
			
			// sprite_list_ needs an entry for every filled slot before the first empty one.
			for( var i = 0 ; i < in_team_data.main_team_.Length ; ++i )
			{
				int chara_id = in_team_data.main_team_[i].character_id_;
				if (chara_id == 0) //キャラを入れてない人はそこでパーティは終わりなので、ここで終了
				{
					return;
				}

				this.SetFaceSprite( sprite_list_[i], chara_id );
				// Every face starts dimmed, and only a match in the cheer list turns it back to
				// white.
				sprite_list_[i].color = disable_color_;
				foreach (int cheer_chara_id in in_cheer_chara_id_list)
				{
					if (cheer_chara_id == chara_id) //応援に出すキャラを見つけたらしっかりと見えるように
					{
						sprite_list_[i].color = Color.white;
					}
				}
				
			}
		}

		//	顔画像のセット
		private void SetFaceSprite(UISprite sprite, int chara_id)
		{
            // The sprite name is the id minus one with two digits, so id 1 gives
            // "party_icon_chr_00". A null atlas leaves the sprite unchanged.
            var resource_name = "party_icon_chr_" + (chara_id - 1).ToString("D2");
			var face_atlas = GameSystem.instance.common_icon.GetPartyIconChara( resource_name );

            if(null != face_atlas)
			{
				sprite.atlas = face_atlas;
				sprite.spriteName = resource_name;
			}
		}

		//	----------------------------------------------
		//	private 変数
		[SerializeField]
		private List<UISprite> sprite_list_ = null;

		//	disable時の色情報
		[SerializeField]
		private Color disable_color_ = default(Color);
	}
}
