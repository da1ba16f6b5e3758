/*
 * One segmented tab button: setActive swaps the background between the active and inactive sprite
 * names and shows the segment sprite only when active.
 */
using UnityEngine;

namespace Ranking
{
	public class RankingCategoryItem : MonoBehaviour
	{
        [SerializeField]
        UISprite category_bg_;
		[SerializeField]
		UISprite active_category_segment_;
		
		private string active_category_icon = "duel_segmented_control_00";
		private string inactive_category_icon = "duel_segmented_control_01";
		
		public void setActive( bool in_is_active )
		{
			category_bg_.spriteName = in_is_active ? active_category_icon : inactive_category_icon;
			active_category_segment_.enabled = in_is_active;
		}
	}
}
