/*
 * Displays one row of a user ranking: setRankInfo picks a frame style from the rank, fills the
 * user's name, level, stats, score label and title, builds the weapon icon and stores the user id
 * and rank. push then sends those two values to the callback given in setRankInfo. RankFrameData
 * groups one style's frame sprite, top-rank sprite and tint.
 */
using System;
using UnityEngine;

namespace Ranking
{
	/// <summary>
	/// ランキング内の個別データ
	/// </summary>
	public class UserRankingItem : MonoBehaviour
	{
		/// <summary>
		/// One visual style: frame sprite, sprite for the top-three badge, and a tint for the title
		/// background, centre bar and name underline.
		/// </summary>
		public class RankFrameData {
			public string frame_sprite_name_ = string.Empty;
			public string top_rank_sprite_name_ = string.Empty;
			public Color  item_color_ = new Color();

			public RankFrameData(
				string in_frame_sprite_name, 
				string in_top_rank_sprite_name, 
				Color in_color )
			{
				frame_sprite_name_ = in_frame_sprite_name;
				top_rank_sprite_name_ = in_top_rank_sprite_name;
				item_color_ = in_color;
			}
		}
		
		[SerializeField]
		private UISprite top_rank_;

		[SerializeField]
		private UILabel rank_;

		[SerializeField]
		private GameObject rank_root_;

		[SerializeField]
		private UILabel name_;

		[SerializeField]
		private UILabel lv_;

		[SerializeField]
		private UILabel user_title_;

		[SerializeField]
		private UILabel atk_;

		[SerializeField]
		private UILabel def_;

		[SerializeField]
		private UILabel score_;

		[SerializeField]
		private UILabel score_name_;

		[SerializeField]
		private UISprite bg_frame_;

		[SerializeField]
		private UISprite user_title_bg_;

		[SerializeField]
		private UISprite center_bar_;

		[SerializeField]
		private UISprite name_under_line_;

		[SerializeField]
		private Common.ItemIcon icon_;

		[SerializeField]
		private Transform icon_anchor_;

		[SerializeField]
		private UISprite user_icon_;

		private Common.ItemIcon  item_icon_ = null;

		private Action<int,int> callback_ = null;

		private int              user_id_;
		private int              rank_num_;

		/// <summary>
		/// Index 0 is the style for ranks above 3, with no top-rank sprite; indices 1 to 3 match
		/// ranks 1 to 3.
		/// </summary>
		private RankFrameData[] item_list_ = {
			new RankFrameData( "rank_bg_04", 
			                   string.Empty, 
			                   new Color( 150.0f / 255.0f, 157.0f / 255.0f, 184.0f / 255.0f ) ),
			new RankFrameData( "rank_bg_00", 
			                   "rank_first", 
			                   new Color( 227.0f / 255.0f, 161.0f / 255.0f, 82.0f / 255.0f ) ),
			new RankFrameData( "rank_bg_01", 
			                   "rank_second",
			                   new Color( 138.0f / 255.0f, 179.0f / 255.0f, 217.0f / 255.0f ) ),
			new RankFrameData( "rank_bg_02", 
			                   "rank_third",
			                   new Color( 242.0f / 255.0f, 144.0f / 255.0f, 136.0f / 255.0f ) ),
		};

		public void setRankInfo( WebClient.API.eventRankingRankListResponse.RankingData in_rank_data , string in_score_name, Action<int,int> in_callback )
		{
			// Rank 5 gives index 0 and rank 2 gives index 2; UserRankingListControl passes only
			// ranks above 0.
			int list_index = ( in_rank_data.rank > 3 ) ? 0 : in_rank_data.rank;

			RankFrameData data = item_list_[ list_index ];
			
			bg_frame_.spriteName = data.frame_sprite_name_;
			user_title_bg_.color = data.item_color_;
			center_bar_.color = data.item_color_;
			name_under_line_.color = data.item_color_;
			
			name_.text = in_rank_data.userName;
			lv_.text = in_rank_data.userLevel.ToString();
			atk_.text = in_rank_data.attack.ToString();
			def_.text = in_rank_data.defense.ToString();
			score_.text = in_rank_data.score.ToString() + "P";

			string temp_name = in_score_name;
			// An empty name or the server default text falls back to the local score word.
			if( string.IsNullOrEmpty( in_score_name ) ||
			    string.Equals(temp_name, "Score Reward" ) )
			{
				temp_name = "スコア";
			}

			score_name_.text = temp_name;
			// The title text comes from master data by the title id in the ranking entry.
			user_title_.text = GameSystem.instance.master_data_service.masterUserTitle[ in_rank_data.userTitleId ].userTitleBody;
			
			_createWeaponInfo( in_rank_data.weapon, in_rank_data.userLevel );
			
			// The top three show a badge sprite sized with MakePixelPerfect in place of the rank
			// number text.
			if (in_rank_data.rank <= 3)
			{
				rank_root_.SetActive(false);
				top_rank_.gameObject.SetActive(true);
				top_rank_.spriteName = data.top_rank_sprite_name_;
				top_rank_.MakePixelPerfect();
			}
			else
			{
				rank_root_.SetActive(true);

				top_rank_.gameObject.SetActive(false);
				rank_.text = in_rank_data.rank.ToString() + "位";
			}
			
			// Kept for push, which reports them back through the callback.
			user_id_ = in_rank_data.userId;
			rank_num_ = in_rank_data.rank;
			callback_ = in_callback;
		}
		
		public void setUserRankEnable( bool in_enable )
		{
			user_icon_.enabled = in_enable;
		}
		
		public void push()
		{
			// Calls the stored callback with the user id first and the rank second; setRankInfo
			// must have run first to set it.
			callback_( user_id_, rank_num_ );
		}

		public int getHeight()
		{
			// Uses the frame sprite's atlas height, which UserRankingListControl uses to centre
			// this row when scrolling.
			return bg_frame_.GetAtlasSprite().height;
		}

		/// <summary>
		/// 武器アイコンの作成
		/// </summary>
		private void _createWeaponInfo( WebClient.API.eventRankingRankListResponse.WeaponData in_weapon_data, int in_rank)
		{
			// 武器アイコン作成
			if(item_icon_ == null){
				// Created once and kept on this row, so a pooled row reuses its icon when it is
				// set up again.
				item_icon_ = UnityEngine.Object.Instantiate (icon_) as Common.ItemIcon;
				item_icon_.name = icon_.name;
			}

			item_icon_.gameObject.SetActive( true );
			MasterCharacterWeaponsData masterWeaponData_ = GameSystem.instance.master_data_service.masterCharacterWeapons[ in_weapon_data.id ];

			//武器が登録されていない場合
			if (masterWeaponData_ == null) {
				Debug.LogWarning("登録されていないもの武装が登録されている");
				// An unknown weapon id falls back to the master weapon with id 1000, shown at
				// level 1 with evolution 0.
				masterWeaponData_ = GameSystem.instance.master_data_service.masterCharacterWeapons[1000];
				item_icon_.chanageIcon (Common.ItemIcon.ItemCategory.Weapon, masterWeaponData_.weaponId, 1, 0, masterWeaponData_.characterId, masterWeaponData_.rarity);
			} else {
				item_icon_.chanageIcon (Common.ItemIcon.ItemCategory.Weapon, in_weapon_data.id, in_weapon_data.level, in_weapon_data.evolution, masterWeaponData_.characterId, masterWeaponData_.rarity);
			}

			// Reparented under the anchor each time, then placed at its origin and shrunk to 0.6
			// scale.
			item_icon_.transform.SetParent (icon_anchor_);
			item_icon_.transform.localPosition = Vector3.zero;
			item_icon_.transform.localScale = new Vector3 (0.6f, 0.6f);
		}
	}
}
