/*
 * Plays the treasure-chest upgrade effect. ShowProd stores two upgrade-reward ids, shows the roots
 * and starts ProdCoroutine. The coroutine shows the loading indicator and loads the background
 * bundle. It then clones the effect prefab and loads the before and after chest textures one after
 * another, waiting on a shared flag each time. Once loading is done it hides the indicator, fades
 * the old chest out while the effect plays, fades the new chest in, and calls FinishEvent.
 * ReleaseProd destroys the effect clone and clears textures and ids.
 */
using System;
using System.Collections;
using UnityEngine;

namespace QuestSelect {
	/// <summary>
	/// イベントクエスト選択演出
	/// </summary>
	public class QuestSelectTreasureChestProd : MonoBehaviour {
		//選択完了時に実行
		public Action FinishEvent = null;

		//演出系
		[SerializeField]
		GameObject _EffectRoot;
		[SerializeField]
		GameObject _2DRoot;
		[SerializeField]
		Transform _EffectObject;
		[SerializeField]
		UITexture _EffectBG;
		[SerializeField]
		UITexture _PrevTreasure;
		[SerializeField]
		UITexture _AfterTreasure;

		/// <summary>
		/// Clone of _EffectObject made by ProdCoroutine; null before that and after ReleaseProd.
		/// </summary>
		Transform effect_trans_ = null;

		//Texture,MasterID 参照
		private int prev_id_ = 0;
		/// <summary>
		/// Both ids are overwritten by ShowProd and reset to 0 by ReleaseProd.
		/// </summary>
		private int after_id_ = 1;
		/// <summary>
		/// 演出開始
		/// </summary>
		/// <param name="prev_id"></param>
		/// <param name="after_id"></param>
		public void ShowProd(int prev_id, int after_id) {
			prev_id_ = prev_id;
			after_id_ = after_id;

			_2DRoot.SetActive(true);
			_EffectRoot.SetActive(true);
			_EffectBG.gameObject.SetActive(true);

			// The coroutine runs on this MonoBehaviour, so deactivating its GameObject stops it
			// part way.
			StartCoroutine(ProdCoroutine());
		}

		/// <summary>
		/// 解放
		/// </summary>
		public void ReleaseProd() {
			_EffectBG.mainTexture = null;
			// Requires ProdCoroutine to have already created the effect clone; otherwise
			// effect_trans_ is null here.
			Destroy(effect_trans_.gameObject);
			effect_trans_ = null;
			_AfterTreasure.mainTexture = null;
			_PrevTreasure.mainTexture = null;
			prev_id_ = 0;
			after_id_ = 0;
		}

		/// <summary>
		/// 実演出
		/// </summary>
		/// <returns></returns>
		private IEnumerator ProdCoroutine() {
		//事前ロード
			GameSystem.instance.loading_indicator.SetActive(true);
			// One flag is shared by all three loads; it is reset to false before each later load,
			// or the next WaitWhile would pass at once.
			bool is_finish = false;
		
		//背景ロード
			GameSystem.instance.assetbundle_loader
				.LoadAssetBundle("bg_gacha", (ab) => {
					var names = ab.GetAllAssetNames();
					// The texture is taken from the first asset name in the bundle.
					Texture tex = ab.LoadAsset<Texture>(names[0]);
					_EffectBG.mainTexture = tex;
					is_finish = true;
				});

			yield return new WaitWhile(() => {
				return !is_finish;
			});
		//演出エフェクトロード
			effect_trans_ = Instantiate(_EffectObject);
			effect_trans_.parent = _EffectRoot.transform;
			effect_trans_.localPosition = Vector3.zero;
			effect_trans_.localScale = Vector3.one;
			// Kept inactive until the old chest starts fading.
			effect_trans_.gameObject.SetActive(false);
		//マスターデータ
			MasterEventUpRewardData befor_data_ = GameSystem.instance.master_data_service.masterEventUpRewards[prev_id_];
			MasterEventUpRewardData after_data_ = GameSystem.instance.master_data_service.masterEventUpRewards[after_id_];
			
			// A null record becomes an empty one, so its image is empty and the default bundle
			// name below is used.
			if(befor_data_ == null) {
				befor_data_ = new MasterEventUpRewardData();
			}

			if(after_data_ == null) {
				after_data_ = new MasterEventUpRewardData();
			}

			is_finish = false;

		//使うテクスチャのロードをする
			string befor_data_image = befor_data_.image;
			if(string.IsNullOrEmpty(befor_data_image)) {
				befor_data_image = "treasurebox_01";
			}

			GameSystem.instance.assetbundle_loader
				.LoadAssetBundle(befor_data_image, (ab) => {
					var names = ab.GetAllAssetNames();
					Texture tex = ab.LoadAsset<Texture>(names[0]);
					_PrevTreasure.mainTexture = tex;
					is_finish = true;
				});

			yield return new WaitWhile(() => {
				return !is_finish;
			});

			is_finish = false;

			string after_data_image = after_data_.image;
			if(string.IsNullOrEmpty(after_data_image)) {
				after_data_image = "treasurebox_10";
			}

			GameSystem.instance.assetbundle_loader
				.LoadAssetBundle(after_data_image, (ab) => {
					var names = ab.GetAllAssetNames();
					Texture tex = ab.LoadAsset<Texture>(names[0]);
					_AfterTreasure.mainTexture = tex;
					is_finish = true;
				});

			yield return new WaitWhile(() => {
				return !is_finish;
			});

		//事前ロードが終わったのでインジケーターを切って演出スタート
			GameSystem.instance.loading_indicator.SetActive(false);
			bool is_prod_finish = false;

			_PrevTreasure.gameObject.SetActive(true);
			// Timeline after loading: wait 0.45 s, fade the old chest from 1 to 0 over 2.5 s with
			// the effect on, wait 4.5 s, fade the new chest in over 1.3 s, then wait 1.5 s more,
			// about 7.75 s in all.
			yield return new WaitForSeconds(0.45f);
			LeanTween.value(_PrevTreasure.gameObject, (val) => {
				PrevTreasureAlpha(val);
			}, 1.0f, 0.0f, 2.5f);
			effect_trans_.gameObject.SetActive(true);
			yield return new WaitForSeconds(3f + 1.5f);
			_AfterTreasure.gameObject.SetActive(true);
			// Alpha is set to 0 before the tween so the new chest starts invisible.
			_AfterTreasure.alpha = 0.0f;
			LeanTween.value(_AfterTreasure.gameObject, (val) => {
				AfterTreasureAlpha(val);
			}, 0.0f, 1.0f, 1.3f).setOnComplete(() => {
				is_prod_finish = true;
			});

			yield return new WaitWhile(() => {
				return !is_prod_finish;
			});
			yield return new WaitForSeconds(1.5f);
			// The effect is only hidden here; ReleaseProd destroys it.
			effect_trans_.gameObject.SetActive(false);

			if(FinishEvent != null) {
				FinishEvent();
			}

			yield return null;
		}

		void PrevTreasureAlpha(float val) {
			_PrevTreasure.alpha = val;
		}

		void AfterTreasureAlpha(float val) {
			_AfterTreasure.alpha = val;
		}
	}
}
