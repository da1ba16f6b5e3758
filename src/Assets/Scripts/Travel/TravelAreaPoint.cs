/*
 * Shows one travel area as a tappable marker on the map. setData first hides every child object,
 * then turns back on the pieces that fit the area's type and status, and places the marker at the
 * area's coordinates. Taps are routed to the quest select sequence with the area id. Activation
 * must run after setData, because it swaps whichever reward icon or round counter setData left
 * visible for its "active" variant.
 */
namespace Travel
{
	public class TravelAreaPoint : UnityEngine.MonoBehaviour 
	{
		[UnityEngine.SerializeField] private UISprite			main_icon_;
		[UnityEngine.SerializeField] private UnityEngine.GameObject name_plate_;
		[UnityEngine.SerializeField] private UILabel			area_name_;
		[UnityEngine.SerializeField] private UnityEngine.GameObject	clear_;
		[UnityEngine.SerializeField] private UnityEngine.GameObject	new_;
		[UnityEngine.SerializeField] private UnityEngine.GameObject	break_;
		[UnityEngine.SerializeField] private UnityEngine.GameObject	active_reword_pop_;
		[UnityEngine.SerializeField] private Common.ItemIcon		active_item_icon_;
		[UnityEngine.SerializeField] private Common.ItemIcon		item_icon_;
		[UnityEngine.SerializeField] private UnityEngine.GameObject active_count_pop_;
		[UnityEngine.SerializeField] private UILabel				active_count_;
		[UnityEngine.SerializeField] private UnityEngine.GameObject count_pop_;
		[UnityEngine.SerializeField] private UILabel				count_;
		[UnityEngine.SerializeField] private UnityEngine.GameObject adv_pop_;
		[UnityEngine.SerializeField] private UIButton 				button_;
		[UnityEngine.SerializeField] private UnityEngine.BoxCollider 	collider_;
		[UnityEngine.SerializeField] private UnityEngine.GameObject quest_pop_;
		[UnityEngine.SerializeField] private UILabel				quest_count_;
		public WebClient.Struct.TravelAreaData area_data { get; private set; }
		
		public void setData(WebClient.Struct.TravelAreaData in_area_data,TravelQuestSelectSequence in_select_sequence)
		{
			area_data = in_area_data;
			// Hiding every direct child gives a clean slate, so pops left on by an earlier call
			// stay off unless the steps below turn them on again.
			foreach (UnityEngine.Transform child in transform)
			{
				child.gameObject.SetActive(false);
			}
			// The color is reset here because status 0 below tints the icon gray.
			main_icon_.color=UnityEngine.Color.white;
			name_plate_.SetActive(true);
			area_name_.text = in_area_data.name;
			main_icon_.gameObject.SetActive(true);

			quest_pop_.SetActive(true);
			// For example, 3 cleared quests out of 5 shows "3/5".
			quest_count_.text=in_area_data.crearQuestNum+"/"+in_area_data.areaQuestNum;

            // The position is local to the parent the field attaches the marker to.
            transform.localPosition=new UnityEngine.Vector3(in_area_data.positionX,in_area_data.positionY,0);
			// Types 2 and 3 show a reward icon and type 4 shows a round counter. Every other
			// value, including 1, gets only the normal icon.
			switch(area_data.areaType)
			{
				case 2:
				case 3:
                    if(area_data.areaType==2)
    					main_icon_.spriteName="icon_area_core";
                    else
    					main_icon_.spriteName="icon_area_last_core";

					item_icon_.gameObject.SetActive(true);
					var rewards=GameSystem.instance.master_data_service.masterRewards[area_data.rewardId];
					if(null == rewards)
					{
						Debug.LogError("リワードが見つからない : id="+area_data.rewardId);
					}else
					{
						// Only the first reward entry is used. Both the idle icon and the active
						// icon get the same item, so Activation can switch between them just by
						// toggling visibility.
						item_icon_.chanageIcon((Common.ItemIcon.ItemCategory)rewards[0].type,rewards[0].itemId);
                        active_item_icon_.chanageIcon((Common.ItemIcon.ItemCategory)rewards[0].type, rewards[0].itemId);
                    }
					break;
				case 4:
					main_icon_.spriteName="icon_area_endless";
					count_pop_.SetActive(true);
					count_.text=area_data.round.ToString();

				    // The active counter copies the same round text, so it matches once Activation
				    // swaps it in.
				    active_count_.text=count_.text;
					break;
				default:
					main_icon_.spriteName="icon_area_normal";
					break;
			}
			
			// The adv pop is hidden only for type 1 and is shown for every other type.
			if(area_data.areaType==1)
				adv_pop_.SetActive(false);
			else
				adv_pop_.SetActive(true);
			
			// Status 0 marks a locked area: the icon is grayed and the collider is disabled, so
			// the button gets no taps.
			if(area_data.status == 0)
			{
				main_icon_.color = UnityEngine.Color.gray;
				collider_.enabled = false;
			}
			else
			{
				// EventDelegate.Set replaces any earlier handler, so calling setData again does
				// not stack click handlers.
				EventDelegate.Set(button_.onClick,()=>{
					in_select_sequence._pushAreaPoint(area_data.id);
				});
				collider_.enabled = true;
			}

            // Status 3 shows the clear mark and hides the reward icon, so Activation will not
            // raise the active reward pop for a cleared area.
            if (area_data.status == 3) 
			{
				clear_.SetActive(true);
				item_icon_.gameObject.SetActive(false);
			}

			switch(area_data.status)
			{
				case 1:
					new_.SetActive(true);
					break;
				case 2:
					break_.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// Only the pieces that are already visible get swapped, so an area with neither a reward
		/// icon nor a counter is left unchanged.
		/// </summary>
		public void Activation()
		{
			if(item_icon_.gameObject.activeSelf)
			{
				item_icon_.gameObject.SetActive(false);
				active_reword_pop_.SetActive(true);
			}
			if(count_pop_.activeSelf)
			{
				count_pop_.SetActive(false);
				active_count_pop_.SetActive(true);
			}
		}
	}
}
