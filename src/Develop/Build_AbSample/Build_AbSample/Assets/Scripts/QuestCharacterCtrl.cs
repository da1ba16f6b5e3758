/*
 * Loads quest characters asynchronously and keeps them by name under a serialized root transform.
 * Each load call starts a coroutine that creates a holder object, instantiates a controller
 * prefab, requests body, hair, face and animator assets through the asset bundle loader, and waits
 * for all four callbacks before building and registering the model. A shared count of loads in
 * progress backs is_load, and modelDestroy removes each registered character's holder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * クエスト内で表示するキャラクターをコントロールするclss
 */
public class QuestCharacterCtrl : MonoBehaviour
{
	/// <summary>
	/// Holds only the most recently started load; each new load overwrites it and a finished load
	/// sets it to null.
	/// </summary>
	Coroutine coroutine_ = null;

	// ロード中のキャラクター数
	int loading_count_ = 0;

	[SerializeField]
	private Transform character_root_ = null;

	Dictionary<string, CharaController> character_list_ = new Dictionary<string, CharaController>();

	// ロード完了フラグ
	public bool is_load
	{
		get
		{
			return (loading_count_ == 0);
		}
	}

	// キャラクター List
	public Dictionary<string, CharaController> character_list
	{
		get
		{
			return character_list_;
		}
	}

	public void loadModel(string character_name, Vector3 position)
	{
		coroutine_ = StartCoroutine(this.loadModelCoroutine(character_name, "seifuku_00", position));
	}

	public void loadModel2(string character_name, string body_name)
	{
		coroutine_ = StartCoroutine(this.loadModelCoroutine(character_name, body_name, Vector3.zero));
	}

	public void modelDestroy()
	{
		foreach (var kvp in character_list_)
		{
			if (kvp.Value != null)
			{
				// Destroys the holder object made in the coroutine, taking the controller parented
				// beneath it along.
				Destroy(kvp.Value.transform.parent.gameObject);
			}
		}
		character_list_.Clear();
	}

	public void end()
	{
		modelDestroy();
	}

	private IEnumerator loadModelCoroutine(string character_name, string body_name, Vector3 position)
	{
		loading_count_++;
		GameObject obj = new GameObject("Character"+character_name);
		obj.transform.parent = character_root_;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;

		var chara_ctrl_prefab = Resources.Load<CharaController>("Prefabs/Character/CharacterCtrl");
		CharaController chara_ctrl = Instantiate(chara_ctrl_prefab);
		chara_ctrl.transform.SetParent(obj.transform, false);


		// メッシュを取ってくる
		AvatarEquipment body = null;
		AvatarEquipment hair = null;
		AvatarEquipment face = null;
		RuntimeAnimatorController anim_controller = new RuntimeAnimatorController();
		// Counts outstanding asset callbacks; raising it before each request keeps it correct even
		// if the loader calls back right away, so the loop below ends once all four have answered,
		// null results included.
		int load_counter = 0;

		load_counter++;
		LoadAsset<AvatarEquipment>("ch_" + character_name + "_"+body_name+"_body", (AvatarEquipment a) =>
		{
			--load_counter;
			body = a;
		});
		load_counter++;
		LoadAsset<AvatarEquipment>("ch_" + character_name + "_00_hair", (AvatarEquipment a) =>
		{
			--load_counter;
			hair = a;
		});
		load_counter++;
		LoadAsset<AvatarEquipment>("ch_" + character_name + "_00_face", (AvatarEquipment a) =>
		{
			--load_counter;
			face = a;
		});
		load_counter++;
		LoadAsset<RuntimeAnimatorController>("ch_" + character_name + "_common_animator", (RuntimeAnimatorController a) =>
		{
			--load_counter;
			anim_controller = a;
		});

		while (load_counter > 0)
		{
			yield return null;
		}

		chara_ctrl.CreateModel(body, hair, face);
		chara_ctrl.transform.parent.localPosition = position;
		// 正面を向く
		chara_ctrl.transform.localRotation = Quaternion.Euler(0f, -180f, 0);

		// Dictionary.Add throws if the same name is already registered and not yet cleared.
		character_list_.Add(character_name, chara_ctrl);

		// アニメーション設定
		chara_ctrl.SetAnimatorController(anim_controller);

		// RootMotionをオフにする
		Animator animator = chara_ctrl.transform.GetComponentInChildren<Animator>();
		animator.applyRootMotion = false;

		loading_count_--;
		coroutine_ = null;
		yield return null;
	}

	// アセットロード
	private void LoadAsset<T>(string asset_name, System.Action<T> callback) where T : Object
	{
		System.Action<AssetBundle> action = (AssetBundle assetbundle) =>
		{
			if (null != assetbundle)
			{
				string[] all_assets = assetbundle.GetAllAssetNames();
				// Uses the first asset name the bundle lists, whatever asset_name was requested.
				T asset = assetbundle.LoadAsset<T>(all_assets[0]);
				callback(asset);
			}
			else
			{
				// Still calling back with null lets the waiting coroutine's counter reach zero.
				callback(null);
			}
		};

		GameSystem.instance.assetbundle_loader.LoadAssetBundle(asset_name, action);
	}
}
