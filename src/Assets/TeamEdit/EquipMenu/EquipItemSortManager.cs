/*
 * Hosts the weapon and costume sort windows inside one animated popup and passes their results to
 * a handler supplied by the caller. The init methods apply the default sort without opening
 * anything. The open methods show one of the two windows, store the handler and a close callback,
 * and play the scale and alpha tweens. Every result passes through _updateEvent, which plays a
 * select sound once the popup has been opened for weapons and then calls the stored handler.
 */
using UnityEngine;


namespace TeamEdit.EquipMenu
{
public class EquipItemSortManager : MonoBehaviour
{
	public delegate void UpdateEventHandler(EquipData[] in_sort_item_list, string in_sort_text);

	[SerializeField]
	private LeanTweenScale		scale_;

	[SerializeField]
	private TweenAlpha			alpha_;

	[SerializeField]
	private UIButton			close_button_;

	[SerializeField]
	private EquipWeaponSortWindow	weapon_sort_;
	[SerializeField]
	private EquipCostumeSortWindow	costume_sort_;

	private UpdateEventHandler	update_event_;

	private System.Action		end_callback_;

	/// <summary>
	/// initWeaponSort sets this to false so the default sort plays no sound, and openWeaponSort
	/// sets it to true so later sorts do.
	/// </summary>
	private bool				is_play_se_;

	/// <summary>
	/// Becomes true in openWeaponSort and false only after the close tween finishes and
	/// end_callback_ has run.
	/// </summary>
	public bool is_open { get { return is_open_; } }
	private bool	is_open_;



	public void initWeaponSort(EquipData[] in_weapon_list, UpdateEventHandler in_event)
    {
		update_event_ = in_event;

		is_play_se_ = false;

		weapon_sort_.initSort(in_weapon_list, _updateEvent);
	}
	public void openWeaponSort(EquipData[] in_weapon_list, UpdateEventHandler in_update_event, System.Action in_end_callback)
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
		is_play_se_ = true;

		is_open_ = true;

		update_event_ = in_update_event;

		end_callback_ = in_end_callback;

		close_button_.isEnabled = true;

		weapon_sort_.gameObject.SetActive(true);
		costume_sort_.gameObject.SetActive(false);

		weapon_sort_.openSortWindow(in_weapon_list, _updateEvent);
		scale_.play(null);
		alpha_.PlayForward();
	}


	public void initCostumeSort(EquipData[] in_costume_list, UpdateEventHandler in_event)
    {
		update_event_ = in_event;
		costume_sort_.initSort(in_costume_list, _updateEvent);
	}
	public void openCostumeSort(EquipData[] in_costume_list, UpdateEventHandler in_update_event, System.Action in_end_callback)
	{
		update_event_ = in_update_event;

		end_callback_ = in_end_callback;

		close_button_.isEnabled = true;

		weapon_sort_.gameObject.SetActive(false);
		costume_sort_.gameObject.SetActive(true);

		costume_sort_.openSortWindow(in_costume_list, _updateEvent);
		scale_.play(null);
		alpha_.PlayForward();
	}

	/// <summary>
	/// The close button is disabled first so it cannot be pressed again during the reverse tweens.
	/// The end callback and the is_open reset wait until the scale tween completes.
	/// </summary>
	public void closeWindow()
	{
		GameSystem.instance.cri_manager.PlaySE("common_se", "cancel", null, false, 0);

		close_button_.isEnabled = false;
		alpha_.PlayReverse();
		scale_.reversePlay(() => 
		{
			if(end_callback_ != null)
            {
				end_callback_();
            }
			is_open_ = false;
		});
	}

	/// <summary>
	/// update_event_ must have been set by an init or open call before a sort window invokes this.
	/// </summary>
	private void _updateEvent(EquipData[] in_data_list, string in_sort_text)
	{
		if(is_play_se_)
		{
			GameSystem.instance.cri_manager.PlaySE("common_se", "select", null, false, 0);
		}
		update_event_(in_data_list, in_sort_text);
	}
}
	
	
}	// TeamEdit.EquipMenu
