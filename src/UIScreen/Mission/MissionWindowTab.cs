/*
 * One category tab. setTab stores its MissionWindow and the count of unclaimed missions and shows
 * that count on the badge. setTabActive swaps the sprite and blocks presses on the active tab.
 * Pressing an inactive tab asks the window to switch to this tab's category.
 */
using UnityEngine;

namespace Mission{
public class MissionWindowTab : MonoBehaviour{
	[SerializeField]
	private MissionWindow.Category	category_;
	public MissionWindow.Category	category{ get{ return category_; } }

	[SerializeField]
	private UISprite				tab_image_;

	[SerializeField]
	private Badge					badge_;

	[SerializeField]
	private BoxCollider				collider_;

	private MissionWindow			parent_;

	private int						badge_count_;
	public int						badge_count{ get{ return badge_count_; } }

	public void setTab( MissionWindow in_parent,
						int in_badge_count ){
		parent_ = in_parent;
		
		badge_count_ = in_badge_count;
		badge_.setNumLabel( badge_count_ );
	}

	public void setTabActive( bool is_active ){
		if( is_active ){
			tab_image_.spriteName = "tab_00";
			collider_.enabled = false;	//	押下できない様にする
		}else{
			tab_image_.spriteName = "tab_01";
			collider_.enabled = true;	//	押下可能にする
		}
	}

	public void _pushTab(){
		GameSystem.instance.cri_manager.PlaySE( "common_se", "select" );

		parent_.setCategory( category_ );
	}
}

}
