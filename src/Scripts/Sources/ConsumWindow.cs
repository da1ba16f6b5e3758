/*
 * Fills one AP or BP recovery-item confirmation panel: the full-recovery clock time, the item
 * description, a use-or-buy prompt chosen by the owned count, and the item's icon.
 * ItemConsumWindow calls Initialize with the item id, item type and count it fetched from the
 * server. The icon object is created on the first call and only has its image changed afterwards.
 */
using System;
using UnityEngine;

public class ConsumWindow : MonoBehaviour
{
	private const string time_text_				= "{0}頃に全回復します。";
	private const string have_text_				= "{0}回復アイテムを使いますか？（{1}個所持）";
	private const string no_have_text_			= "{0}回復アイテムを所持していません。\nショップで購入しますか？";
	private const string description_text_		= "{0}を使えば、すぐ最大値分が回復します。\n（超過分は、最大値を超えて回復します。）";

	[SerializeField]
	private GameObject _Title;
	[SerializeField]
	private UILabel _TimeLabel;
	[SerializeField]
	private UILabel _HaveLabel;
	[SerializeField]
	private UILabel _DescriptionLabel;

	[SerializeField]
	private Common.ItemIcon icon_prefab_;
	private Common.ItemIcon icon_;

	// APやBPの初期化
	public void Initialize( int item_id, int item_type, int count, TimeSpan time )
	{

		// The master key joins id and type, so the AP item with type 3 looks up "1_3".
		string str = string.Format("{0}_{1}", item_id, item_type);
		MasterItemData item = GameSystem.instance.master_data_service.masterItems[str];

		// Adds the remaining recovery time to the local clock; 90 minutes at 14:00 displays 15:30.
		DateTime date = DateTime.Now.Add( time );

		_TimeLabel.text = string.Format( time_text_, date.ToString( "HH:mm" ) );
		_DescriptionLabel.text = string.Format( description_text_, item.itemName );

		// アイテムを持っているかいないかで文章が変わる
		if ( count > 0 )
		{
			_HaveLabel.text = string.Format( "{0}を使いますか？（{1}個所持）", item.itemName, count );
		}
		else
		{
			_HaveLabel.text = string.Format( "{0}を所持していません。\nショップで購入しますか？", item.itemName );
		}

		// アイテムアイコンの作成
		CreateIcon( item_id );
	}

	public void ShowTitle( bool show_title)
	{
		_Title.SetActive( show_title );
	}

	/// <summary>
	/// アイテムアイコンの作成
	/// </summary>
	private void CreateIcon( int item_id )
	{
		// The icon is instantiated once per window at 80 units below centre and reused on later
		// calls.
		if ( null == icon_ )
		{
			icon_ = Instantiate<Common.ItemIcon>( icon_prefab_ );
			Transform tr = icon_.transform;
			tr.SetParent( transform, false );
			tr.localPosition = new Vector3( 0, -80, 0 );
			tr.localScale = new Vector3( 1, 1, 1 );
		}

		icon_.chanageIcon(Common.ItemIcon.ItemCategory.Item, item_id);
	}
}
