/*
 * Fills a possession-frame shop cell. extensibleId "1" shows the weapon-frame label and sprite and
 * "2" the costume-frame ones; any other id leaves the text empty and the sprite unchanged.
 */
using UnityEngine;

public class ShopPossessionCell : ShopCell<ShopPossessionCell, ShopData.Shop_Possession_Data>
{
	[SerializeField]
	UISprite			item_sprite_;

	[SerializeField]
	UILabel			item_text_;

	[SerializeField]
	GameObject			mask_obj_;

	public override void SetData(ShopData.Shop_Possession_Data in_data, System.Action<ShopPossessionCell, ShopData.Shop_Possession_Data> on_click)
	{
		var text = string.Empty;
		if (in_data.extensibleId == "1")
        {
            //武装所持枠増加
            text = "武装所持枠増加+5";
			item_sprite_.spriteName = "wp_plus";
			item_sprite_.MakePixelPerfect();
			item_sprite_.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        else if (in_data.extensibleId == "2")
        {
            //衣装所持枠増加
            text = "衣装所持枠増加+5";
			item_sprite_.spriteName = "costume_plus";
			item_sprite_.MakePixelPerfect();
			item_sprite_.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		}
		item_text_.text = text;

        // extensible equal to 1 hides the mask and enables the button. Any other value masks the
        // cell and disables the button, so it takes no clicks.
        if (in_data.extensible == 1)
        {
        	mask_obj_.SetActive(false);
			button_.isEnabled = true;
        }
        else
        {
        	mask_obj_.SetActive(true);
			button_.isEnabled = false;        	
        }

        //クリックされたらコールバック
        var eventDg = new EventDelegate(() => {

            GameSystem.instance.cri_manager.PlaySE("common_se", "select");

            // on_click may be null; the select sound plays either way.
            if (on_click != null) {
                on_click(this, in_data);
            }
        });
        button_.onClick.Add(eventDg);
    }
}
