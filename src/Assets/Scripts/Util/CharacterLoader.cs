/*
 * Loads character and doll models through three caches, one each for avatar equipment, animator
 * controllers and prefabs. InitializeCoroutine has to finish before Load runs, because Load
 * instantiates the prefab it fetches from Resources. Load and LoadDoll are coroutines that start
 * their asset requests, yield on each handle, build an inactive object under the given parent and
 * hand it to the callback. Dispose unloads whatever the caches hold.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Gacha
{
	public class CharacterLoader
	{
		private GameObject prefab_ = null;
		private CachedLoader<AvatarEquipment> avatar_equipment_loader_ = new CachedLoader<AvatarEquipment>();
		private CachedLoader<RuntimeAnimatorController> animator_controller_loader_ = new CachedLoader<RuntimeAnimatorController>();
		private CachedLoader<GameObject> prefab_loader_ = new CachedLoader<GameObject>();

		public class InitializeYieldInstruction : CustomYieldInstruction
		{
			/// <summary>
			/// Yielding this instruction never waits, because keepWaiting is always false.
			/// </summary>
			public override bool keepWaiting
			{
				get {return false;}
			}
		}

		public IEnumerator InitializeCoroutine()
		{
			// Loaded asynchronously from Resources and kept in prefab_ for every later Load call.
			var request = Resources.LoadAsync("Prefabs/Character/CharacterCtrl", typeof(GameObject));
			yield return request;
			this.prefab_ = request.asset as GameObject;
		}

		public IEnumerator Load(int costumeId, int weaponId, Transform parent, Action<CharaController> callback)
		{
			// A prefab named P loaded with costume 5 and weapon 7 gives an object named P_5_7; it
			// stays inactive, and the caller gets it through the callback.
			var obj = GameObject.Instantiate(this.prefab_);
			obj.name = this.prefab_.name + "_" + costumeId + "_" + weaponId;
			// Passing false keeps the prefab's local position, rotation and scale under the new
			// parent.
			obj.transform.SetParent(parent, false);
			obj.SetActive(false);
			var chara_controller = obj.GetComponent<CharaController>();

			// The do/while(false) block lets each check break straight to the callback, so a zero
			// costume id or a missing costume record still yields a controller with no model
			// built.
			do
			{
				if(costumeId == 0)
				{
					break;
				}

				var master_data_service = GameSystem.instance.master_data_service;

				var costumeData = master_data_service.masterCharacterCostumes[costumeId];
				if(costumeData == null)
				{
					break;
				}

				AvatarEquipment body_model = null;
				AvatarEquipment hair_model = null;
				AvatarEquipment face_model = null;
				RuntimeAnimatorController animator_controller = null;
				AvatarEquipment weapon_model = null;

				// Body, hair and face requests all start before any yield, so they load side by
				// side; hair and face both use the costume's modelHead key.
				var body_loader_handle = this.avatar_equipment_loader_.Load("ch_"+costumeData.modelBody+"_body", a =>{ body_model = a; });
				var hair_loader_handle = this.avatar_equipment_loader_.Load("ch_"+costumeData.modelHead+"_hair", a =>{ hair_model = a; }) ;
				var face_loader_handle = this.avatar_equipment_loader_.Load("ch_"+costumeData.modelHead+"_face", a =>{ face_model = a; });

				CachedLoaderHandle animator_controller_loader_handle = null;
				CachedLoaderHandle weapon_loader_handle = null;

				var characterData = master_data_service.masterCharacters[costumeData.characterId];
				if(characterData != null)
				{
					// The name comes from the character's alphabetName, e.g. "abc" gives
					// "ch_abc_common_animator"; this handle is awaited here and again after the
					// parts.
					animator_controller_loader_handle = this.animator_controller_loader_.Load("ch_"+characterData.alphabetName+"_common_animator", a =>{ animator_controller = a; });
					yield return animator_controller_loader_handle;
				}
					
				// A weapon id of 0, or one missing from the master, leaves weapon_model null, and
				// no weapon part is attached.
				if(weaponId != 0)
				{
					var weaponData = master_data_service.masterCharacterWeapons[weaponId];
					if(weaponData != null)
					{
						weapon_loader_handle = this.avatar_equipment_loader_.Load(weaponData.modelData, a =>{ weapon_model = a; });
					}
				}

				// The model variables are set by the load callbacks, so they are read only after
				// every started handle has been yielded.
				yield return body_loader_handle;
				yield return hair_loader_handle;
				yield return face_loader_handle;
				if(animator_controller_loader_handle != null) { yield return animator_controller_loader_handle; }
				if(weapon_loader_handle != null) { yield return weapon_loader_handle; }
			
				chara_controller.CreateModel(body_model, hair_model, face_model);
				// The animator and weapon are applied only when their loads produced a value.
				if(animator_controller != null) { chara_controller.SetAnimatorController(animator_controller); }
				if(weapon_model != null) { chara_controller.SetParts(weapon_model); }

			}while(false);


			// The callback runs on every path, including the early breaks out of the block.
			if(callback != null)
			{
				callback.Invoke(chara_controller);
			}
			yield return null;
		}

		public IEnumerator LoadDoll(int weaponId, Transform parent, Action<GameObject> callback)
		{
			GameObject obj = null;

			// If the weapon record is missing, no load starts and the callback receives null.
			var weaponData = GameSystem.instance.master_data_service.masterCharacterWeapons[weaponId];
			if(weaponData != null)
			{
				GameObject model = null;
				RuntimeAnimatorController animator_controller = null;

				// The doll prefab name is a fixed prefix plus the weapon's modelData, while the
				// animator name is taken from the weapon's animator field as is.
				var model_loader_handle = this.prefab_loader_.Load("ch_camilla_doll_"+weaponData.modelData, a =>{ model = a; });
				var animator_controller_loader_handle = this.animator_controller_loader_.Load(weaponData.animator, a => animator_controller = a);

				yield return model_loader_handle;
				yield return animator_controller_loader_handle;

				if(model != null)
				{
					// The copy is renamed to the prefab's name, passed through
					// Utility.FindSetShader and left inactive for the caller.
					obj = GameObject.Instantiate(model);
					obj.name = model.name;
					obj.transform.SetParent(parent, false);
					Utility.FindSetShader(obj.transform);
					obj.SetActive(false);

					if(animator_controller != null)
					{
						var animator = obj.GetComponent<Animator>();
						if(animator != null)
						{
							// The controller is applied only when it loaded and the model has an
							// Animator; AlwaysAnimate keeps it animating while off screen, and
							// root motion is turned off.
							animator.runtimeAnimatorController = animator_controller;
							animator.applyRootMotion = false;
							animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
							animator.enabled = true;
						}
					}
				}
			}

			if(callback != null)
			{
				callback.Invoke(obj);
			}
			yield return null;
		}

		public void Dispose()
		{

			// Unloads all three caches; objects already instantiated from them are not destroyed
			// here.
			this.avatar_equipment_loader_.UnloadAllCache();
			this.animator_controller_loader_.UnloadAllCache();
			this.prefab_loader_.UnloadAllCache();
		}

	}
}
