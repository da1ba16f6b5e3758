/*
 * Fills and animates a detail window for one character. setCharaInfo takes the name from master
 * data. It takes the equipped weapon and costume from the character when no team slot is given, or
 * from the slot otherwise. It finds their levels in the character's owned lists and passes them to
 * PartyCalculation to fill the attack, defence and agility labels. The matching weapon and costume
 * entries then supply four skill texts. After that come the level label and the face icon. open
 * and close only play the tweens, and close also runs the end callback stored by setCharaInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebClient;
using WebClient.Struct;


namespace TeamEdit
{
	//	キャラクター情報を表示するクラス
	public class CharacterInformationWindowManager : MonoBehaviour
	{
		//	----------------------------------------------
		//	public

		//	キャラクターのセット
		public void setCharaInfo( WebClient.Struct.Character in_data, PartyData.MainTeam in_team_data, Action in_end_callback)
		{
			// close invokes this callback without a null check, so setCharaInfo must run before
			// close is bound or called.
			end_callback_ = in_end_callback;
			GameSystem.instance.android_backkey.Reset();
			GameSystem.instance.android_backkey.SetEvent( this.close);

			//	名前
			var char_data = GameSystem.instance.master_data_service.masterCharacters[in_data.characterId];
			name_.text = char_data.characterFullName;

			//	ステータス
			var weapon_id = 0;
			// The levels default to 1, and stay at 1 when the owned list has no entry with the
			// equipped id.
			var weapon_lv = 1;
			var costume_id = 0;
			var costume_lv = 1;
			WeaponInfo l_weapon_info = null;
			CostumeInfo l_costume_info = null;

			// With no team slot, the character's own equipped weapon and costume are used.
			// Otherwise the slot's weapon_id_ and costume_id_ are used. In both cases the levels
			// and skill levels come from the character's owned lists.
			if( null == in_team_data)
			{
				weapon_id = in_data.equipWeaponId;
				// The loop has no break, so if several entries share the id, the last one's level
				// wins.
				foreach( var info in in_data.weaponList)
				{
					if( info.id == weapon_id)
					{
						weapon_lv = info.level;
					}
				}
				// Attack uses the weapon and its level. Defence and agility below use the costume
				// and its level.
				atk_.text = PartyCalculation.CharacterAttack( in_data.characterId, in_data.level, weapon_id, weapon_lv).ToString();

				costume_id = in_data.equipCostumeId;
				foreach( var info in in_data.costumeList )
				{
					if( info.id == costume_id )
					{
						costume_lv = info.level;
					}
				}
				hp_.text = PartyCalculation.CharacterDefence( in_data.characterId, in_data.level, costume_id, costume_lv).ToString();
				spd_.text = PartyCalculation.CharacterAgility( in_data.characterId, in_data.level, costume_id, costume_lv).ToString();
				foreach( var info in in_data.weaponList)
				{
					if( info.id == weapon_id )
					{
						l_weapon_info = info;
					}
				}
				foreach( var info in in_data.costumeList )
				{
					if( info.id == costume_id )
					{
						l_costume_info = info;
					}
				}
			}
			else
			{
				weapon_id = in_team_data.weapon_id_;
				foreach( var info in in_data.weaponList)
				{
					if( info.id == weapon_id)
					{
						weapon_lv = info.level;
					}
				}
				atk_.text = PartyCalculation.CharacterAttack( in_data.characterId, in_data.level, weapon_id, weapon_lv).ToString();

				costume_id = in_team_data.costume_id_;
				foreach( var info in in_data.costumeList )
				{
					if( info.id == costume_id )
					{
						costume_lv = info.level;
					}
				}
				hp_.text = PartyCalculation.CharacterDefence( in_data.characterId, in_data.level, costume_id, costume_lv).ToString();
				spd_.text = PartyCalculation.CharacterAgility( in_data.characterId, in_data.level, costume_id, costume_lv).ToString();
				foreach( var info in in_data.weaponList)
				{
					if( info.id == weapon_id )
					{
						l_weapon_info = info;
					}
				}
				foreach( var info in in_data.costumeList )
				{
					if( info.id == costume_id )
					{
						l_costume_info = info;
					}
				}
			}
			// The list is reused across calls, so it is cleared first. The two helpers then always
			// add exactly four texts, in this order: weapon skill 1, weapon skill 2, costume skill
			// 1, costume skill 2.
			arts_text_list_.Clear();
			_setWeaponArtsText(l_weapon_info);
			_setCostumeArtsText(l_costume_info);
			// Indexes arts_list_ by the text count, so at least four labels must be assigned in
			// the inspector.
			for( var i = 0; i < this.arts_text_list_.Count ; ++i )
			{
				arts_list_[i].text = arts_text_list_[i];
			}
			
			//	レベル
			if (in_data.characterId == -1)
			{
				this.lv_.text = "Lv." + in_data.level;
			}
			else
			{
				lv_.text = "親愛Lv." + in_data.level;
			}
			
			//	アイコン画像
			{
				// The sprite name uses the id minus one, padded to two digits. For example,
				// characterId 3 gives "party_icon_chr_02". When the atlas lookup returns null, the
				// icon keeps its previous sprite.
				var resource_name = "party_icon_chr_" + (in_data.characterId - 1).ToString("D2");
				var waku_atlas = GameSystem.instance.common_icon.GetPartyIconChara(resource_name);
				if (null != waku_atlas)
				{
					this.icon_.atlas = waku_atlas;
					this.icon_.spriteName = resource_name;
				}
			}
			

		}

		//	オープン演出
		public void open()
		{
			// Passes no completion callback, so input is not touched here.
			this.tween_.play(null);
			background_.PlayForward();
		}

		//	クローズ演出
		public void close()
		{
			// The end callback runs before the cancel sound and before the reverse tweens start,
			// so the caller's code runs while the window is still visible.
			GameSystem.instance.android_backkey.Reset();
			end_callback_();
			GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");

			this.tween_.reversePlay(null);
			background_.PlayReverse();
		}

		//	-----------------------------------------------
		//	private
		private void _setWeaponArtsText(WeaponInfo in_weapon_info)
		{
			//	武器
			var weapon_data = GameSystem.instance.master_data_service.masterCharacterWeapons[in_weapon_info.id];
			// A skill id of 0 or less means no skill. The "なし" placeholder keeps the count at two
			// texts per item.
			if( 0 < weapon_data.skillId1)
			{
				var skill_data = GameSystem.instance.master_data_service.masterSkills[weapon_data.skillId1];
				// Each text is the skill name, " Lv." and the item's skill level, then a line
				// break and the skill description.
				arts_text_list_.Add( skill_data.skillName + " Lv." +  in_weapon_info.skillLv1 + "\n" + skill_data.description);
			}
			else
			{
				arts_text_list_.Add( "なし" );
			}
			if( 0 < weapon_data.skillId2)
			{
				var skill_data = GameSystem.instance.master_data_service.masterSkills[weapon_data.skillId2];
				arts_text_list_.Add( skill_data.skillName + " Lv." +  in_weapon_info.skillLv2 + "\n" + skill_data.description);
			}
			else
			{
				arts_text_list_.Add( "なし" );
			}
		}

		private void _setCostumeArtsText(CostumeInfo in_costume_info)
		{
			//	コスチューム
			var costume_data = GameSystem.instance.master_data_service.masterCharacterCostumes[in_costume_info.id];
			if( 0 < costume_data.skillId1)
			{
				var skill_data = GameSystem.instance.master_data_service.masterSkills[costume_data.skillId1];
				arts_text_list_.Add( skill_data.skillName + " Lv." +  in_costume_info.skillLv1 + "\n" + skill_data.description);
			}
			else
			{
				arts_text_list_.Add( "なし" );
			}
			if( 0 < costume_data.skillId2)
			{
				var skill_data = GameSystem.instance.master_data_service.masterSkills[costume_data.skillId2];
				arts_text_list_.Add( skill_data.skillName + " Lv." +  in_costume_info.skillLv2 + "\n" + skill_data.description);
			}
			else
			{
				arts_text_list_.Add( "なし" );
			}
		}


		//	----------------------------------------------
		//	private 変数
		//	名前
		[SerializeField]
		private UILabel name_ = null;

		//	攻撃力
		[SerializeField]
		private UILabel atk_ = null;

		//	防御力
		[SerializeField]
		private UILabel hp_ = null;

		//	素早さ
		[SerializeField]
		private UILabel spd_ = null;

		//	レベル
		[SerializeField]
		private UILabel lv_ = null;

		//	アイコン
		[SerializeField]
		private UISprite icon_;

		[SerializeField]
		private LeanTweenScale tween_;

		/// <summary>
		/// Display labels for the four skill texts, filled in the order of arts_text_list_.
		/// </summary>
		[SerializeField]
		private List<UILabel> arts_list_ = new List<UILabel>();
		/// <summary>
		/// Rebuilt on every setCharaInfo call.
		/// </summary>
		private List<string> arts_text_list_ = new List<string>();
		
		[SerializeField]
		private TweenAlpha background_;

		private Action end_callback_;
	}
}
