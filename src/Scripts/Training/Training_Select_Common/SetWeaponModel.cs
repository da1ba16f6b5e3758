/*
 * Loads a weapon's model from the asset bundle named in the weapon master data and puts one
 * instance under the locator, replacing any earlier one; both loaders are coroutines that call
 * their callback when done.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 武装モデルの表示(アセットバンドルから読んでロケーターに置く)
/// </summary>
public class SetWeaponModel : MonoBehaviour
{
	[SerializeField]
	private Transform _Locator;

	private GameObject model_;

	/// <summary>
	/// 置き場所の準備
	/// </summary>
	public IEnumerator LoadLocator( Action in_end_env = null )
	{
		yield return null;
		if( in_end_env != null ) in_end_env();
	}

	/// <summary>
	/// 武装のモデルを読み込んで表示する
	/// </summary>
	public IEnumerator LoadModel( int in_weapon_id, Action in_end_env )
	{
		DeleteModel();
		MasterCharacterWeaponsData master = GameSystem.instance.master_data_service.masterCharacterWeapons[in_weapon_id];
		bool is_load = false;
		GameSystem.instance.assetbundle_loader.LoadAssetBundle( master.modelData, ( AssetBundle ab ) =>
		{
			if( ab != null )
			{
				GameObject asset = ab.LoadAsset<GameObject>( ab.GetAllAssetNames()[0] );
				if( asset != null )
				{
					model_ = Instantiate<GameObject>( asset );
					model_.transform.SetParent( _Locator, false );
				}
			}
			// The flag is raised even when the bundle or asset is missing, so the wait below ends
			// and the callback still runs with no model.
			is_load = true;
		} );
		while( !is_load )
		{
			yield return null;
		}
		if( in_end_env != null ) in_end_env();
	}

	public void DeleteModel()
	{
		if( model_ != null )
		{
			Destroy( model_ );
			model_ = null;
		}
	}
}
