/*
 * Loads five atlas list assets from asset bundles and keeps each one in its own property once
 * loaded. Loading goes through AssetBundleLoader, so every property stays null until a frame after
 * Init. A missing bundle leaves its property null for good, and the getters then return null.
 */
using System;
using UnityEngine;

/// <summary>
/// 各画面で共通に使うアイコン・バナーのアトラス
/// </summary>
public class CommonIconManager
{
	/// <summary>
	/// キャラクターのパーティアイコン
	/// </summary>
	public UIAtlasListData party_icon_chara { get; private set; }

	/// <summary>
	/// クエストのキャラクターアイコン
	/// </summary>
	public UIAtlasListData quest_icon_chara { get; private set; }

	/// <summary>
	/// 武器アイコン
	/// </summary>
	public UIAtlasListData weapon_icon { get; private set; }

	/// <summary>
	/// アイテムアイコン
	/// </summary>
	public UIAtlasListData item_icon { get; private set; }

	private UIAtlasListData banner_;

	public CommonIconManager()
	{
	}

	/// <summary>
	/// アトラスの読み込み
	/// </summary>
	public void Init()
	{
		Load( "atlas_party_icon_chara", ( UIAtlasListData data ) => { party_icon_chara = data; } );
		Load( "atlas_quest_icon_chara", ( UIAtlasListData data ) => { quest_icon_chara = data; } );
		Load( "atlas_weapon_icon", ( UIAtlasListData data ) => { weapon_icon = data; } );
		Load( "atlas_item_icon", ( UIAtlasListData data ) => { item_icon = data; } );
		Load( "atlas_banner", ( UIAtlasListData data ) => { banner_ = data; } );
	}

	/// <summary>
	/// キャラクターのパーティアイコンのアトラス
	/// </summary>
	public UIAtlas GetPartyIconChara( string sprite_name )
	{
		return party_icon_chara != null ? party_icon_chara[sprite_name] : null;
	}

	/// <summary>
	/// バナーのアトラス
	/// </summary>
	public UIAtlas GetBanner( string sprite_name )
	{
		return banner_ != null ? banner_[sprite_name] : null;
	}

	private void Load( string name, Action<UIAtlasListData> on_loaded )
	{
		GameSystem.instance.assetbundle_loader.LoadAssetBundle( name, ( AssetBundle asset_bundle ) =>
		{
			if( asset_bundle == null )
			{
				return;
			}
			// Takes the first asset name in the bundle, so each atlas bundle must hold the list
			// data as its first asset; Init runs on the data before it is published.
			UIAtlasListData data = asset_bundle.LoadAsset<UIAtlasListData>( asset_bundle.GetAllAssetNames()[0] );
			data.Init();
			on_loaded( data );
		} );
	}
}
