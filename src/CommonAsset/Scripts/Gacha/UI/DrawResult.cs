/*
 * Plays the gacha draw result presentation. Play starts MainCoroutine, which runs each drawn entry
 * through DescriptionCoroutine: a description window, an optional 3D character model (plus a
 * separate doll for character 6) with voice, then a wait for the next or skip button. For a
 * multi-entry draw it then shows the continuous result panel and a popup listing every entry. It
 * waits for that panel to close and announces newly unlocked characters in popups of at most five
 * names. The next and skip flags are set by the button handlers wired in Start and polled by the
 * coroutines, and the coroutine field doubles as the completion signal read by the nested
 * YieldInstruction.
 */
namespace Gacha.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UnityEngine;

    public class DrawResult : MonoBehaviour
    {
        /// <summary>
        /// Maximum names per unlock popup; with 7 newly unlocked characters NewCharacterCoroutine
        /// shows one popup of 5 names and then one of 2.
        /// </summary>
        private const int MAX_CHARACTER_DRAW = 5;

        [SerializeField] UIButton skipButton;
        [SerializeField] UIButton nextButton;
        [SerializeField] GameObject descriptionWindowPrefab;
        [SerializeField] DrawResultCharacterName characterNameObject;
        [SerializeField] Transform characterRoot;
        [SerializeField] ContinuousDrawResult continuousDrawResult;

        /// <summary>
        /// Local position of the model for weapon results; characters 7 and 6 use the two fields
        /// below instead.
        /// </summary>
        [SerializeField]
        Vector3 weaponPosition = Vector3.zero;

        [SerializeField]
        Vector3 weaponPositionRMC = Vector3.zero;

        [SerializeField]
        Vector3 weaponPositionCamilla = Vector3.zero;

        /// <summary>
        /// Local position of the model for costume results; character 7 uses costumePositionRMC
        /// instead.
        /// </summary>
        [SerializeField]
        Vector3 costumePosition = Vector3.zero;

        [SerializeField]
        Vector3 costumePositionRMC = Vector3.zero;

        /// <summary>
        /// Shared by every entry of one run: initialized at the start of MainCoroutine and disposed
        /// with criSheetHolder after the per-entry loop.
        /// </summary>
        CharacterLoader characterLoader = new CharacterLoader();
        CriSheetHolder criSheetHolder = new CriSheetHolder();
        /// <summary>
        /// True when the list has zero or one entries; it hides the skip button and makes
        /// DescriptionCoroutine show each entry's unlock popup itself instead of deferring to
        /// MainCoroutine.
        /// </summary>
        bool single = false;
        /// <summary>
        /// Set only by the button handlers and reset to false right before each wait in
        /// DescriptionCoroutine; skip also ends the per-entry loop in MainCoroutine.
        /// </summary>
        bool next = false;
        bool skip = false;
        /// <summary>
        /// Enumerator of the running MainCoroutine, null when idle; clearing or replacing it is
        /// what releases the YieldInstruction returned by Play.
        /// </summary>
        IEnumerator coroutine = null;

        /// <summary>
        /// Starts a new presentation and returns an instruction that keeps waiting until that run
        /// finishes. A second call stops the first run, and the first run's instruction then ends
        /// because the field no longer matches its enumerator. maxRarity is passed on to
        /// DrawResultCharacterName.Set, where it indexes the frame colors.
        /// </summary>
        public CustomYieldInstruction Play(List<GachaAPIData.GachaDrawData> drawDataList, int maxRarity)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }

            coroutine = MainCoroutine(drawDataList, maxRarity);
            StartCoroutine(coroutine);
            return new YieldInstruction(this, coroutine);
        }

        IEnumerator MainCoroutine(List<GachaAPIData.GachaDrawData> drawDataList, int maxRarity)
        {
            skipButton.gameObject.SetActive(false);
            nextButton.gameObject.SetActive(false);
            characterNameObject.gameObject.SetActive(false);
            // Count <= 1 means an empty list is treated as single as well.
            single = drawDataList.Count <= 1;

            // The buttons stay hidden until the loader is initialized, so no press can arrive
            // before the first entry is ready.
            yield return characterLoader.InitializeCoroutine();
            skipButton.gameObject.SetActive(!this.single);
            nextButton.gameObject.SetActive(true);
            skip = false;
            foreach (var data in drawDataList)
            {
                yield return DescriptionCoroutine(data, maxRarity);
                // A skip during any entry's wait stops the individual presentations; in multi mode
                // the panel and summary popup below still receive the whole list, skipped entries
                // included.
                if (skip) break;
            }
            // Both loaders are released here, before the summary stage, which loads no models.
            characterLoader.Dispose();
            criSheetHolder.Dispose();

            // 複数枠ガチャは複数枠ガチャオブジェクトを表示
            if (!single)
            {
                skipButton.gameObject.SetActive(false);
                nextButton.gameObject.SetActive(false);
                characterNameObject.gameObject.SetActive(false);
                continuousDrawResult.gameObject.SetActive(true);
                // Show receives the full list, including entries not reached because of a skip.
                continuousDrawResult.Show(drawDataList);
                // SetCloseEvent is called only after this summary popup is dismissed.
                yield return GetItemPopupCoroutine(drawDataList);
                continuousDrawResult.SetCloseEvent();

                // The flag is captured by the lambda, and the handler is removed after the wait so
                // repeated runs do not stack handlers on onClose.
                bool closeClicked = false;
                Action closeAction = () => { closeClicked = true; };
                continuousDrawResult.onClose += closeAction;
                yield return new WaitWhile(() => { return !closeClicked; });
                continuousDrawResult.onClose -= closeAction;
                continuousDrawResult.ResetCloseEvent();
                // In multi mode, unlock announcements for the whole list come only after the panel
                // is closed.
                yield return NewCharacterCoroutine(drawDataList);

                continuousDrawResult.gameObject.SetActive(false);
                continuousDrawResult.Clear();
            }

            // Runs after every model and doll has been destroyed, so their assets are no longer
            // referenced by this component.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            // Clearing the field makes the YieldInstruction from Play stop waiting.
            coroutine = null;
            yield return null;
        }

        /// <summary>
        /// Presents one entry and waits for next or skip, then shows the per-entry popups and
        /// destroys everything it created. Weapons and costumes resolve a character, costume and
        /// rarity from master data. Every other category only shows the window with the entry's
        /// count.
        /// </summary>
        IEnumerator DescriptionCoroutine(GachaAPIData.GachaDrawData data, int maxRarity)
        {
            characterNameObject.gameObject.SetActive(false);

            GameObject descriptionWindowObject = Instantiate(descriptionWindowPrefab);
            descriptionWindowObject.transform.SetParent(transform, false);
            // Fixed offset and 0.85 scale for the window inside this object.
            descriptionWindowObject.transform.localPosition = new Vector3(235.0f, 0, 0);
            descriptionWindowObject.transform.localScale = Vector3.one * 0.85f;

            TrainingSelect_Common.DiscriptionWindow descriptionWindow = descriptionWindowObject.GetComponent<TrainingSelect_Common.DiscriptionWindow>();
            // These stay 0 for entries that are neither weapon nor costume; a costumeId of 0 later
            // skips model loading entirely.
            int characterId = 0;
            int costumeId = 0;
            int weaponId = 0;
            int rarity = 0;
            string characterName = string.Empty;
            string voiceSheetName = null;
            string voiceCueName = null;
            var masterDataService = GameSystem.instance.master_data_service;
            MasterCharacterData characterData = null;
            // Weapon: the model wears the character's initial costume and holds the weapon. The
            // window rarity is master rarity + 1, so rarity 2 becomes 3; other categories pass 0.
            if (data.type == (int)Common.ItemIcon.ItemCategory.Weapon)
            {
                var masterCharacterWeaponData = masterDataService.masterCharacterWeapons[data.id];
                descriptionWindow.RareSetting(masterCharacterWeaponData.rarity + 1);
                descriptionWindow.ShowById(Common.ItemIcon.ItemCategory.Weapon, data.id, null, false, true, data.specialEffectFlg == (int)GachaAPIData.GachaDrawData.SpecialEffectFlg.ON, 1);
                characterData = GameSystem.instance.master_data_service.masterCharacters[masterCharacterWeaponData.characterId];
                characterId = masterCharacterWeaponData.characterId;
                costumeId = characterData.initCostumeId;
                weaponId = masterCharacterWeaponData.weaponId;
                rarity = masterCharacterWeaponData.rarity;
            }
            else if (data.type == (int)Common.ItemIcon.ItemCategory.Costume)
            {
                // Costume: weaponId stays 0, so the model later takes the costume pose and
                // greeting animation.
                var masterCharacterCostumeData = masterDataService.masterCharacterCostumes[data.id];
                descriptionWindow.RareSetting(masterCharacterCostumeData.rarity + 1);
                descriptionWindow.ShowById(Common.ItemIcon.ItemCategory.Costume, data.id, null, false, true, data.specialEffectFlg == (int)GachaAPIData.GachaDrawData.SpecialEffectFlg.ON, 1);
                characterData = GameSystem.instance.master_data_service.masterCharacters[masterCharacterCostumeData.characterId];
                characterId = masterCharacterCostumeData.characterId;
                costumeId = masterCharacterCostumeData.costumeId;
                rarity = masterCharacterCostumeData.rarity;
            }
            else
            {
                descriptionWindow.RareSetting(0);
                // Only this branch passes data.cnt; weapons and costumes always show a count of 1.
                descriptionWindow.ShowById((Common.ItemIcon.ItemCategory)data.type, data.id, null, false, true, data.specialEffectFlg == (int)GachaAPIData.GachaDrawData.SpecialEffectFlg.ON, data.cnt);
            }

            // The material character gets no name or voice: characterName stays empty and the
            // voice names stay null.
            if (characterData != null && characterId != TrainingSelect.MaterialCharaId)
            {
                characterName = characterData.characterFullName;
                // The cue is alphabetName + "_gasha" + "_first"/"_again" + "_01"/"_02"; a new
                // entry of rarity 2 gives "<alphabetName>_gasha_first_01", and a repeat of rarity
                // 1 gives "<alphabetName>_gasha_again_02".
                voiceSheetName = characterData.alphabetName + "_gasha_voice";
                voiceCueName = characterData.alphabetName + "_gasha";

                if (data.newFlg == (int)GachaAPIData.GachaDrawData.NewFlg.NEW)
                    voiceCueName += "_first";
                else
                    voiceCueName += "_again";

                if (2 <= rarity)
                    voiceCueName += "_01";
                else
                    voiceCueName += "_02";
            }
            // The NEW mark depends only on newFlg, so it applies to non-character entries too.
            if(data.newFlg == (int)GachaAPIData.GachaDrawData.NewFlg.NEW)
            {
                descriptionWindow.NewDraw();
            }

            // Shown even when no model is loaded; it is hidden again once loading ends.
            GameSystem.instance.loading_indicator.SetActive(true);
            CharaController charaController = null;
            GameObject doll = null;

            // Models load only for weapon or costume entries that do not belong to the material
            // character.
            if (costumeId != 0 && characterId != TrainingSelect.MaterialCharaId)
            {
                // The callbacks write into these locals; they stay null if the loader never
                // reports a result.
                Action<CharaController> callback = (x) => charaController = x;
                Action<GameObject> dollCallback = (x) => doll = x;
                Coroutine charaControllerLoadCoroutine = null;
                Coroutine dollLoadCoroutine = null;

                if (weaponId != 0)
                {
                    // カミーラはロード方法が特殊
                    if (6 == characterId)
                    {
                        // Character 6 loads its body without a weapon and the weapon separately as
                        // a doll; both coroutines run at the same time.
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

                // The voice sheet load is started here but not awaited; playback happens after the
                // model is ready.
                if (voiceSheetName != null)
                    criSheetHolder.Load(voiceSheetName);

                // Waits for the body first and then the doll, which has been loading concurrently.
                yield return charaControllerLoadCoroutine;

                if (dollLoadCoroutine != null)
                    yield return dollLoadCoroutine;

                if (charaController != null)
                {
                    charaController.gameObject.SetActive(true);
                    charaController.FacePlay("1060");

                    if (weaponId != 0)
                    {
                        // Weapon results are turned 150 degrees and costume results 180 degrees
                        // around y.
                        charaController.transform.localRotation = Quaternion.Euler(0f, 150f, 0f);
                        string animationName = "battle_idle";
                        if (7 == characterId)
                        {
                            // リマリムはポジション調整
                            charaController.transform.localPosition = this.weaponPositionRMC;
                        }
                        else if (6 == characterId)
                        {
                            // カミーラを中央寄せ, ポジション調整
                            charaController.transform.localPosition = this.weaponPositionCamilla;
                            // Character 6 uses "idle" instead of "battle_idle".
                            animationName = "idle";
                        }
                        else
                        {
                            charaController.transform.localPosition = this.weaponPosition;
                        }
                        charaController.PlayAnimation(animationName);
                    }
                    else
                    {
                        charaController.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                        charaController.PlayAnimation("greeting");
                        if (7 == characterId)
                        {
                            // リマリムはポジション調整
                            charaController.transform.localPosition = this.costumePositionRMC;
                        }
                        else
                        {
                            charaController.transform.localPosition = this.costumePosition;
                        }
                    }
                }

                if (doll != null)
                {
                    doll.SetActive(true);
                    // カミーラのパペットはキャラの子オブジェクトとする
                    doll.transform.SetParent(charaController.transform, false);
                    // SetParent with worldPositionStays false makes this offset local to the
                    // character, 1.5 units back on z.
                    doll.transform.localPosition = new Vector3(0f, 0f, -1.5f);

                    // アニメーションの再生
                    Animator puppetAnimator = doll.GetComponent<Animator>();
                    // The doll animates only if it carries an Animator.
                    if (puppetAnimator != null)
                    {
                        puppetAnimator.Play("idle");
                    }
                }
            }

            GameSystem.instance.loading_indicator.SetActive(false);
            // The name label is shown for every entry; for non-character entries the name is
            // empty.
            characterNameObject.Set(characterName, maxRarity);
            characterNameObject.gameObject.SetActive(true);
            // Voice plays only when the character branch above built both names.
            if (voiceSheetName != null && voiceCueName != null)
                criSheetHolder.PlayVoice(voiceSheetName, voiceCueName);

            // Resetting here discards presses made while loading, so only a press after the model
            // appears advances.
            next = false;
            skip = false;
            while (!next && !skip)
            {
                yield return null;
            }
            GameSystem.instance.cri_manager.StopVoice();

            // 単発の場合
            if (single)
            {
                // In single mode the unlock popup for this entry is shown while its model is still
                // on screen.
                var drawList = new List<GachaAPIData.GachaDrawData>();
                drawList.Add(data);
                yield return NewCharacterCoroutine(drawList);
            }

            // チュートリアルの時
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                // During the tutorial every entry ends with this popup, and the coroutine waits
                // for its OK button.
                var callbacked = false;

                var button_lists = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();
                button_lists.Add(
                    new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, delegate ()
                    {
                        callbacked = true;
                    }));

                GameSystem.instance.common_popup_window.Open("女の子は、衣装および武装を手に入れることで解放されます。\nゲームをプレイし、すべての女の子を解放しましょう！", button_lists);

                yield return new WaitWhile(() => { return !callbacked; });
            }

            // Models are destroyed only after the popups, so they stay visible behind them.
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
            // Cancels every LeanTween tween in the scene, not only those started by this window.
            LeanTween.cancelAll();
            // The window is destroyed last, after every popup for this entry is closed.
            Destroy(descriptionWindowObject);
            yield return null;
        }

        /// <summary>
        /// Has no yield, so it runs at call time. It builds one line per entry and returns the
        /// popup enumerator. Weapons and costumes read "firstName:weaponName" or
        /// "firstName:costumeName", and other items are looked up by the key "id_type". The item
        /// count is appended when it exceeds 1: id 10, type 3, cnt 5 gives key "10_3" and the line
        /// "itemName×5". Entries whose master lookups return null are left out.
        /// </summary>
        IEnumerator GetItemPopupCoroutine(List<GachaAPIData.GachaDrawData> drawDataList)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var data in drawDataList)
            {
                if (data.type == (int)Common.ItemIcon.ItemCategory.Weapon)
                {
                    MasterCharacterWeaponsData masterCharacterWeaponsData = GameSystem.instance.master_data_service.masterCharacterWeapons[data.id];
                    if (masterCharacterWeaponsData != null)
                    {
                        MasterCharacterData masterCharacterData = GameSystem.instance.master_data_service.masterCharacters[masterCharacterWeaponsData.characterId];
                        if (masterCharacterData != null)
                        {
                            sb.AppendLine(masterCharacterData.characterFirstName + ":" + masterCharacterWeaponsData.weaponName);
                        }
                    }
                }
                else if (data.type == (int)Common.ItemIcon.ItemCategory.Costume)
                {
                    MasterCharacterCostumeData masterCharacterCostumeData = GameSystem.instance.master_data_service.masterCharacterCostumes[data.id];
                    if (masterCharacterCostumeData != null)
                    {
                        MasterCharacterData masterCharacterData = GameSystem.instance.master_data_service.masterCharacters[masterCharacterCostumeData.characterId];
                        if (masterCharacterData != null)
                        {
                            sb.AppendLine(masterCharacterData.characterFirstName + ":" + masterCharacterCostumeData.costumeName);
                        }
                    }
                }
                else
                {
                    string itemKey = data.id.ToString() + "_" + data.type.ToString();
                    MasterItemData masterItemData = GameSystem.instance.master_data_service.masterItems[itemKey];
                    if (masterItemData != null)
                    {
                        if (data.cnt > 1)
                        {
                            sb.AppendLine(masterItemData.itemName + "×" + data.cnt);
                        }
                        else
                        {
                            sb.AppendLine(masterItemData.itemName);
                        }
                    }
                }

            }

            return CommonPopupCoroutine(sb.ToString());
        }

        /// <summary>
        /// Announces entries flagged newCharaFlg ON in popups of up to MAX_CHARACTER_DRAW names.
        /// The guidance line is appended only to the final popup. Entries whose name resolves to
        /// null are skipped without being counted, and an empty result shows no popup.
        /// </summary>
        IEnumerator NewCharacterCoroutine(List<GachaAPIData.GachaDrawData> drawDataList)
        {
            var newCharacterData = drawDataList.Where((x) => x.newCharaFlg == (int)GachaAPIData.GachaDrawData.NewCharaFlg.ON).ToArray();
            if (0 < newCharacterData.Length)
            {
                var drawCount = 0;
                var stringBuilder = new StringBuilder();

                foreach (var data in newCharacterData)
                {
                    var name = GetCharacterFirstName(data);
                    if (name != null)
                    {
                        // The check runs before appending, so a sixth name first flushes a popup
                        // of five and then starts a new batch.
                        if (MAX_CHARACTER_DRAW <= drawCount)
                        {
                            drawCount = 0;
                            yield return CommonPopupCoroutine(stringBuilder.ToString());
                            // Setting Length to 0 empties the builder for reuse.
                            stringBuilder.Length = 0;
                        }

                        stringBuilder.Append(name + "が解放されました。\n");
                        ++drawCount;
                    }
                }

                if (0 < drawCount)
                {
                    stringBuilder.Append("\n育成→パートナーから変更が可能です");
                    yield return CommonPopupCoroutine(stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// Returns the owning character's first name for weapons and costumes, the item name for
        /// every other category, and null when any master lookup yields null.
        /// </summary>
        string GetCharacterFirstName(GachaAPIData.GachaDrawData data)
        {
            if (data.type == (int)Common.ItemIcon.ItemCategory.Weapon)
            {
                MasterCharacterWeaponsData masterCharacterWeaponsData = GameSystem.instance.master_data_service.masterCharacterWeapons[data.id];
                if (masterCharacterWeaponsData != null)
                {
                    MasterCharacterData masterCharacterData = GameSystem.instance.master_data_service.masterCharacters[masterCharacterWeaponsData.characterId];
                    if (masterCharacterData != null)
                    {
                        return masterCharacterData.characterFirstName;
                    }
                }
            }
            else if (data.type == (int)Common.ItemIcon.ItemCategory.Costume)
            {
                MasterCharacterCostumeData masterCharacterCostumeData = GameSystem.instance.master_data_service.masterCharacterCostumes[data.id];
                if (masterCharacterCostumeData != null)
                {
                    MasterCharacterData masterCharacterData = GameSystem.instance.master_data_service.masterCharacters[masterCharacterCostumeData.characterId];
                    if (masterCharacterData != null)
                    {
                        return masterCharacterData.characterFirstName;
                    }
                }
            }
            else
            {
                string itemKey = data.id.ToString() + "_" + data.type.ToString();
                MasterItemData masterItemData = GameSystem.instance.master_data_service.masterItems[itemKey];
                if (masterItemData != null)
                {
                    return masterItemData.itemName;
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the shared popup with a single OK button and finishes only after that button's
        /// callback sets the flag.
        /// </summary>
        IEnumerator CommonPopupCoroutine(string text)
        {
            var callbacked = false;

            var buttonList = new List<KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>>();

            buttonList.Add(new KeyValuePair<CommonPopUpWindow.ButtonType, EventDelegate.Callback>(CommonPopUpWindow.ButtonType.OK, delegate ()
            {
                callbacked = true;
            }));

            GameSystem.instance.common_popup_window.Open(text, buttonList);
            yield return new WaitWhile(() => { return !callbacked; });
        }

        /// <summary>
        /// Handlers are registered once here; they only set flags, which take effect when a
        /// coroutine polls them.
        /// </summary>
        void Start()
        {
            EventDelegate.Add(nextButton.onClick, OnNextButton);
            EventDelegate.Add(skipButton.onClick, OnSkipButton);
        }

        void OnNextButton()
        {
            // The sound plays on every press, even when no coroutine is waiting for it.
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            next = true;
        }

        void OnSkipButton()
        {
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
            skip = true;
        }

        /// <summary>
        /// Waits while the owner's coroutine field still holds the enumerator of the run it was
        /// created for. It stops when MainCoroutine clears that field or a later Play replaces it.
        /// </summary>
        private class YieldInstruction : CustomYieldInstruction
        {
            DrawResult target;
            IEnumerator coroutine;

            public YieldInstruction(DrawResult target, IEnumerator coroutine)
            {
                this.target = target;
                this.coroutine = coroutine;
            }

            public override bool keepWaiting
            {
                get
                {
                    return target.coroutine == coroutine;
                }
            }
        }
    }
}
