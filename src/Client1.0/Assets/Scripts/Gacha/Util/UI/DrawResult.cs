/*
 * Shows the items from a gacha draw one at a time, then a summary for multi-draws. Play starts
 * MainCoroutine and returns a wait object that stays pending until the run clears its coroutine
 * field. For each item, DescriptionCoroutine opens a description window, loads and poses the
 * character model for weapon or costume draws, and plays a voice cue. It then waits for the next
 * or skip button, whose handlers only set flags that the coroutine reads. Multi-draws then show
 * the continuous result list, a popup listing every item, and popups naming newly unlocked
 * characters. A single draw shows its new-character popup inside DescriptionCoroutine instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using Gacha;
using UnityEngine;

namespace Gacha2.UI
{
    public class DrawResult : MonoBehaviour
    {
        /// <summary>
        /// keepWaiting stays true while the owner's coroutine field still holds the captured run;
        /// MainCoroutine clears the field as its last step, and Play replaces it on a new call.
        /// </summary>
        private class YieldInstruction : CustomYieldInstruction
        {
            private DrawResult target;
            private IEnumerator coroutine;

            public YieldInstruction(DrawResult target, IEnumerator coroutine)
            {
                this.target = target;
                this.coroutine = coroutine;
            }

            public override bool keepWaiting
            {
                get { return target.coroutine == coroutine; }
            }
        }

        /// <summary>
        /// The most character names shown in one unlock popup by NewCharacterCoroutine; further
        /// names go into later popups.
        /// </summary>
        private const int MAX_CHARACTER_DRAW = 5;

        [SerializeField]
        private UIButton skipButton;
        [SerializeField]
        private UIButton nextButton;
        [SerializeField]
        private GameObject descriptionWindowPrefab;
        [SerializeField]
        private DrawResultCharacterName characterNameObject;
        [SerializeField]
        private Transform characterRoot;
        [SerializeField]
        private ContinuousDrawResult continuousDrawResult;

        private CharacterLoader characterLoader = new CharacterLoader();
        private CriSheetHolder criSheetHolder = new CriSheetHolder();

        /// <summary>
        /// True for a draw of at most one item, including an empty list. It hides the skip button
        /// and moves the new-character popup into DescriptionCoroutine.
        /// </summary>
        private bool single;
        /// <summary>
        /// next and skip are set by the button handlers and polled each frame by
        /// DescriptionCoroutine, which resets both before waiting.
        /// </summary>
        private bool next;
        private bool skip;
        private IEnumerator coroutine;

        /// <summary>
        /// Model position for weapon draws; the RMC and Camilla variants are used for character ids
        /// 7 and 6.
        /// </summary>
        [SerializeField]
        private Vector3 weaponPosition = Vector3.zero;

        [SerializeField]
        private Vector3 weaponPositionRMC = Vector3.zero;

        [SerializeField]
        private Vector3 weaponPositionCamilla = Vector3.zero;

        [SerializeField]
        private Vector3 costumePosition = Vector3.zero;

        [SerializeField]
        private Vector3 costumePositionRMC = Vector3.zero;


        public CustomYieldInstruction Play(List<GachaAPIData.GachaDrawData> drawDataList, int maxRarity)
        {
            // A run in progress is stopped first, so only one MainCoroutine drives the shared
            // buttons and flags; its wait object is released because the field changes.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
            coroutine = MainCoroutine(drawDataList, maxRarity);
            StartCoroutine(coroutine);

            return new YieldInstruction(this, coroutine);
        }

        private IEnumerator MainCoroutine(List<GachaAPIData.GachaDrawData> drawDataList, int maxRarity)
        {
            skipButton.gameObject.SetActive(false);
            nextButton.gameObject.SetActive(false);
            characterNameObject.gameObject.SetActive(false);

            single = drawDataList.Count <= 1;

            // The loader is initialised before any model load, and the buttons stay hidden until
            // then.
            yield return characterLoader.InitializeCoroutine();

            skipButton.gameObject.SetActive(!single);
            nextButton.gameObject.SetActive(true);

            // Cleared before the loop; the break below reads the value set during the latest
            // item's wait.
            skip = false;

            foreach (var data in drawDataList)
            {
                yield return DescriptionCoroutine(data, maxRarity);

                // Skipping ends the per-item display, but in multi-draws the summary below still
                // lists every item.
                if (skip) break;
            }

            // Models and voice sheets are released once the item displays are done, before the
            // summary.
            characterLoader.Dispose();
            criSheetHolder.Dispose();

            if (!single)
            {
                skipButton.gameObject.SetActive(false);
                nextButton.gameObject.SetActive(false);
                characterNameObject.gameObject.SetActive(false);
                continuousDrawResult.gameObject.SetActive(true);

                continuousDrawResult.Show(drawDataList);

                yield return GetItemPopupCoroutine(drawDataList);

                continuousDrawResult.SetCloseEvent();

                // The close handler is attached only for this wait and detached afterwards, so a
                // later close does not reach this local flag.
                bool closeClicked = false;
                Action closeAction = () => { closeClicked = true; };

                continuousDrawResult.onClose += closeAction;

                yield return new WaitWhile(
                    () =>
                    {
                        return closeClicked == false;
                    }
                );

                continuousDrawResult.onClose -= closeAction;
                continuousDrawResult.ResetCloseEvent();

                // New-character popups come after the list is closed; single draws already showed
                // theirs per item.
                yield return NewCharacterCoroutine(drawDataList);

                continuousDrawResult.gameObject.SetActive(false);
                continuousDrawResult.Clear();
            }

            // Frees assets left behind by the destroyed models and windows.
            Resources.UnloadUnusedAssets();
            GC.Collect();

            // Clearing the field releases the YieldInstruction returned by Play.
            coroutine = null;

            yield return null;
        }

        /// <summary>
        /// Displays one item and waits for next or skip. Weapons (type 1) and costumes (type 2)
        /// resolve a character and a model. Any other type is treated as an ItemCategory with count
        /// data.cnt and shows only the window, with an empty name and no voice.
        /// </summary>
        private IEnumerator DescriptionCoroutine(GachaAPIData.GachaDrawData data, int maxRarity)
        {
            characterNameObject.gameObject.SetActive(false);

            var descriptionWindowObject = GameObject.Instantiate(descriptionWindowPrefab);
            descriptionWindowObject.transform.SetParent(transform, false);
            descriptionWindowObject.transform.localPosition = new Vector3(235f, 0f, 0f);
            descriptionWindowObject.transform.localScale = Vector3.one * 0.85f;

            var descriptionWindow = descriptionWindowObject.GetComponent<TrainingSelect_Common.DiscriptionWindow>();

            int characterId = 0;
            int costumeId = 0;
            int weaponId = 0;
            int rarity = 0;
            var characterName = string.Empty;
            string voiceSheetName = null;
            string voiceCueName = null;

            var masterDataService = GameSystem.instance.master_data_service;
            MasterCharacterData characterData = null;

            if (data.type == 1)
            {
                var masterCharacterWeaponData = masterDataService.masterCharacterWeapons[data.id];
                // The displayed rarity is one above the master value. A weapon draw shows the
                // character in its initial costume holding the weapon; a costume draw leaves
                // weaponId at 0.
                descriptionWindow.RareSetting(masterCharacterWeaponData.rarity + 1);
                descriptionWindow.ShowById(ItemIcon.ItemCategory.Weapon, data.id, null, false, true, data.specialEffectFlg == 1, 1);
                characterData = GameSystem.instance.master_data_service.masterCharacters[masterCharacterWeaponData.characterId];
                characterId = masterCharacterWeaponData.characterId;
                costumeId = characterData.initCostumeId;
                weaponId = masterCharacterWeaponData.weaponId;
                rarity = masterCharacterWeaponData.rarity;
            }
            else if (data.type == 2)
            {
                var masterCharacterCostumeData = masterDataService.masterCharacterCostumes[data.id];
                descriptionWindow.RareSetting(masterCharacterCostumeData.rarity + 1);
                descriptionWindow.ShowById(ItemIcon.ItemCategory.Costume, data.id, null, false, true, data.specialEffectFlg == 1, 1);
                characterData = GameSystem.instance.master_data_service.masterCharacters[masterCharacterCostumeData.characterId];
                characterId = masterCharacterCostumeData.characterId;
                costumeId = masterCharacterCostumeData.costumeId;
                rarity = masterCharacterCostumeData.rarity;
            }
            else
            {
                descriptionWindow.RareSetting(0);
                descriptionWindow.ShowById((ItemIcon.ItemCategory)data.type, data.id, null, false, true, data.specialEffectFlg == 1, data.cnt);
            }

            // The voice cue is built from alphabetName: a new draw of rarity 3 gives alphabetName
            // + "_gasha_first_01", and a repeat of rarity 1 gives alphabetName +
            // "_gasha_again_02". Characters with TrainingSelect.MaterialCharaId get no name and no
            // voice.
            if (characterData != null && characterId != TrainingSelect.MaterialCharaId)
            {
                characterName = characterData.characterFullName;
                voiceSheetName = characterData.alphabetName + "_gasha_voice";
                voiceCueName = characterData.alphabetName + "_gasha";

                if (data.newFlg == 1)
                {
                    voiceCueName += "_first";
                }
                else
                {
                    voiceCueName += "_again";
                }

                if (rarity >= 2)
                {
                    voiceCueName += "_01";
                }
                else
                {
                    voiceCueName += "_02";
                }
            }

            if (data.newFlg == 1)
            {
                descriptionWindow.NewDraw();
            }

            GameSystem.instance.loading_indicator.SetActive(true);

            // キャラクター表示
            CharaController charaController = null;
            GameObject doll = null;

			// A model is loaded only when a costume is known and the character is not the material
			// one. For character 6, the weapon is not attached to the model but loaded separately
			// as a doll and parented below. The voice sheet loads while the model coroutines run.
			if (costumeId != 0 && characterId != TrainingSelect.MaterialCharaId)
			{
				Action<CharaController> callback = (CharaController x) => { charaController = x; };
				Action<GameObject> dollCallback = (GameObject x) => { doll = x; };
				Coroutine charaControllerLoadCoroutine = null;
				Coroutine dollLoadCoroutine = null;

                if (weaponId != 0)
                {
                    if (characterId == 6) // カミラ
                    {
                        charaControllerLoadCoroutine = StartCoroutine(characterLoader.Load(costumeId, 0, characterRoot, callback));
                        dollLoadCoroutine = StartCoroutine(characterLoader.LoadDoll(weaponId, characterRoot, dollCallback));
                    }
                    else
                    {
                        charaControllerLoadCoroutine = StartCoroutine(characterLoader.Load(costumeId, weaponId, characterRoot, callback));
                    }
                }
                else
                {
                    charaControllerLoadCoroutine = StartCoroutine(characterLoader.Load(costumeId, 0, characterRoot, callback));
                }

                if (voiceSheetName != null)
                {
                    criSheetHolder.Load(voiceSheetName);
                }

                // Both loads were started before these yields, so they run concurrently;
                // charaController and doll are filled only through the callbacks.
                yield return charaControllerLoadCoroutine;

                if (dollLoadCoroutine != null)
                {
                    yield return dollLoadCoroutine;
                }

                if (charaController != null)
                {
                    charaController.gameObject.SetActive(true);
                    charaController.FacePlay("1060");

                    // Weapon draws turn the model 150 degrees and play battle_idle, except
                    // character 6, which plays idle. Costume draws face 180 degrees and play
                    // greeting. Positions come from the serialized fields chosen per character id.
                    if (weaponId != 0)
                    {
                        charaController.transform.localRotation = Quaternion.Euler(0f, 150f, 0f);

                        var animationName = "battle_idle";
                        if (characterId == 7) // RMC
                        {
                            charaController.transform.localPosition = weaponPositionRMC;
                        }
                        else if (characterId == 6) // カミラ
                        {
                            charaController.transform.localPosition = weaponPositionCamilla;
                            animationName = "idle";
                        }
                        else
                        {
                            charaController.transform.localPosition = weaponPosition;
                        }
                        charaController.PlayAnimation(animationName, float.NegativeInfinity);
                    }
                    else
                    {
                        charaController.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                        charaController.PlayAnimation("greeting", float.NegativeInfinity);
                        if (characterId == 7)
                        {
                            charaController.transform.localPosition = costumePositionRMC;
                        }
                        else
                        {
                            charaController.transform.localPosition = costumePosition;
                        }
                    }
                }
                if (doll != null)
                {
                    doll.SetActive(true);

                    doll.transform.SetParent(charaController.transform, false);
                    // The doll is attached to the model and offset -1.5 along its local z.
                    doll.transform.localPosition = new Vector3(0, 0, -1.5f);

                    var animator = doll.GetComponent<Animator>();
                    if (animator != null)
                    {
                        animator.Play("idle");
                    }
                }
			}

            GameSystem.instance.loading_indicator.SetActive(false);

            // The name frame colour is chosen by the whole draw's maxRarity, not by this item's
            // rarity.
            characterNameObject.Set(characterName, maxRarity);
            characterNameObject.gameObject.SetActive(true);

            if (voiceSheetName != null && voiceCueName != null)
            {
                criSheetHolder.PlayVoice(voiceSheetName, voiceCueName);
            }

            // Both flags are reset here, so a press during loading or on an earlier item does not
            // end this wait.
            next = false;
            skip = false;
            while (!next && !skip)
            {
                yield return null;
            }

            GameSystem.instance.cri_manager.StopVoice();

            // Single draws show the new-character popup here, because MainCoroutine's summary
            // branch runs only for multi-draws.
            if (single)
            {
                List<GachaAPIData.GachaDrawData> new_character_data_list = new List<GachaAPIData.GachaDrawData>();
                new_character_data_list.Add(data);
                yield return NewCharacterCoroutine(new_character_data_list);
            }

            // During the tutorial, every item is followed by an explanatory popup that must be
            // confirmed before moving on.
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial() == true)
            {
                bool callbacked = false;
                var buttonList = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                buttonList.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
                {
                    callbacked = true;
                }));

                GameSystem.instance.common_popup_window.Open("女の子は、衣装および武装を手に入れることで解放されます。" + "\n" + "ゲームをプレイし、すべての女の子を解放しましょう！", buttonList);

                yield return new WaitWhile(() => { return callbacked == false; });
            }

            if (charaController != null)
            {
                Destroy(charaController.gameObject);
                charaController = null;
            }
            if (doll != null)
            {
                Destroy(doll);
                doll = null;
            }
            // Cancels every LeanTween tween, not only those of this window.
            LeanTween.cancelAll();

            Destroy(descriptionWindowObject);

            yield return null;
        }

        /// <summary>
        /// Not an iterator: the text is built at call time and the popup coroutine is returned.
        /// Lines read firstName:weaponName or firstName:costumeName, or give the item name with
        /// ×cnt when cnt exceeds 1. Items whose master entries are null are left out.
        /// </summary>
        private IEnumerator GetItemPopupCoroutine(List<GachaAPIData.GachaDrawData> drawDataList)
        {
            var stringBuilder = new StringBuilder();

            foreach (var data in drawDataList)
            {
                if (data.type == 1)
                {
                    var masterData = GameSystem.instance.master_data_service.masterCharacterWeapons[data.id];
                    if (masterData != null)
                    {
                        var characterData = GameSystem.instance.master_data_service.masterCharacters[masterData.characterId];
                        if (characterData != null)
                        {
                            stringBuilder.AppendLine(characterData.characterFirstName + ":" + masterData.weaponName);
                        }
                    }
                }
                else if (data.type == 2)
                {
                    var masterData = GameSystem.instance.master_data_service.masterCharacterCostumes[data.id];
                    if (masterData != null)
                    {
                        var characterData = GameSystem.instance.master_data_service.masterCharacters[masterData.characterId];
                        if (characterData != null)
                        {
                            stringBuilder.AppendLine(characterData.characterFirstName + ":" + masterData.costumeName);
                        }
                    }
                }
                else
                {
                    // Item master keys combine id and type: id 5 of type 3 looks up "5_3".
                    var id = data.id.ToString() + "_" + data.type.ToString();
                    var masterData = GameSystem.instance.master_data_service.masterItems[id];
                    if (masterData != null)
                    {
                        if (data.cnt > 1)
                        {
                            stringBuilder.AppendLine(masterData.itemName + "×" + data.cnt);
                        }
                        else
                        {
                            stringBuilder.AppendLine(masterData.itemName);
                        }
                    }
                }
            }

            return CommonPopupCoroutine(stringBuilder.ToString());
        }

        /// <summary>
        /// Shows popups for entries with newCharaFlg 1, at most five names per popup, with the
        /// guidance line only on the last one. With 7 names, a popup of 5 is followed by one of 2
        /// plus the guidance line. Entries without a name are skipped, and no popup appears if none
        /// has one.
        /// </summary>
        private IEnumerator NewCharacterCoroutine(List<GachaAPIData.GachaDrawData> drawDataList)
        {
            var newCharacterData = drawDataList.Where(x => x.newCharaFlg == 1).ToArray();

            if (newCharacterData.Length > 0)
            {
                int drawCount = 0;
                var stringBuilder = new StringBuilder();

                foreach (var data in newCharacterData)
                {
                    var name = GetCharacterFirstName(data);
                    if (name != null)
                    {
                        // A sixth name flushes the current batch before it is added, and the count
                        // restarts.
                        if (drawCount >= MAX_CHARACTER_DRAW)
                        {
                            drawCount = 0;

                            yield return CommonPopupCoroutine(stringBuilder.ToString());

                            stringBuilder.Length = 0;
                        }
                        stringBuilder.Append(name + "が解放されました。\n");
                        drawCount++;
                    }
                }

                if (drawCount > 0)
                {
		            stringBuilder.Append("\n育成→パートナーから変更が可能です");

                    yield return CommonPopupCoroutine(stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// Returns the owning character's first name for weapons and costumes, the item name for
        /// other types, or null when a lookup yields null.
        /// </summary>
        private string GetCharacterFirstName(GachaAPIData.GachaDrawData data)
        {
            if (data.type == 1)
            {
                var masterData = GameSystem.instance.master_data_service.masterCharacterWeapons[data.id];
                if (masterData != null)
                {
                    var characterMasterData = GameSystem.instance.master_data_service.masterCharacters[masterData.characterId];
                    if (characterMasterData != null)
                    {
                        return characterMasterData.characterFirstName;
                    }
                }
            }
            else if (data.type == 2)
            {
                var masterData = GameSystem.instance.master_data_service.masterCharacterCostumes[data.id];
                if (masterData != null)
                {
                    var characterMasterData = GameSystem.instance.master_data_service.masterCharacters[masterData.characterId];
                    if (characterMasterData != null)
                    {
                        return characterMasterData.characterFirstName;
                    }
                }
            }
            else
            {
				var masterData_id = data.id.ToString() + "_" + data.type.ToString();
                var masterData = GameSystem.instance.master_data_service.masterItems[masterData_id];
				if (masterData != null)
				{
					return masterData.itemName;
				}
            }

            return null;
        }

        /// <summary>
        /// Opens the shared popup with a single OK button and finishes when it is pressed.
        /// </summary>
        private IEnumerator CommonPopupCoroutine(string text)
        {
            bool callbacked = false;
            var buttonList = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
            buttonList.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, () =>
            {
                callbacked = true;
            }));

            GameSystem.instance.common_popup_window.Open(text, buttonList);

            yield return new WaitWhile(
                () =>
                {
                    return callbacked == false;
                }
            );
        }

        private void Start()
        {
            EventDelegate.Add(nextButton.onClick, OnNextButton);
            EventDelegate.Add(skipButton.onClick, OnSkipButton);
        }

        /// <summary>
        /// The handlers only set flags; DescriptionCoroutine polls them.
        /// </summary>
        private void OnNextButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            next = true;
        }
        private void OnSkipButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            skip = true;
        }
    }
}
