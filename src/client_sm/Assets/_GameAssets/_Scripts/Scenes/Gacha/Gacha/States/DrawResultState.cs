/*
 * Plays the draw production and then the result screen for the objects in the scene's draw
 * response, then restores the main UI. A bonus draw waits until the bonus popup closes. After
 * that, tutorial users go straight to the home menu and everyone else returns to ListAPIState, so
 * the list and point totals reload. The sequence runs as a coroutine on the state machine, and
 * OnExit stops it if the state changes before it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gacha2.States
{
    public class DrawResultState : StateBase<StateMachine>
    {
        IEnumerator stateCoroutine;

        public override void OnEnter()
        {
            stateCoroutine = StateCoroutine();
            state_machine_.StartCoroutine(stateCoroutine);
        }

        public override void OnExit()
        {
            if (stateCoroutine != null)
            {
                state_machine_.StopCoroutine(stateCoroutine);
                stateCoroutine = null;
            }
        }

        IEnumerator StateCoroutine()
        {
            var uiRoot = state_machine_.scene.uiRoot;
            var drawDataList = state_machine_.scene.drawResponse.responce.objects;
            int drawType;
            // The highest rarity and the type of the item that holds it choose the production to
            // play. Both are 0 when no weapon or costume qualifies.
            var maxRarity = GetMaxRarity(drawDataList, out drawType);

            uiRoot.mainObject.SetActive(false);
            uiRoot.drawProduction.gameObject.SetActive(true);
            // Each yield hands control to the UI component's own coroutine until that animation
            // finishes.
            yield return uiRoot.drawProduction.Play(drawType, maxRarity, drawDataList.Count, state_machine_.scene.assetLoader);
            uiRoot.drawResult.gameObject.SetActive(true);
            yield return uiRoot.drawResult.Play(drawDataList, maxRarity);
            uiRoot.drawResult.gameObject.SetActive(false);
            uiRoot.drawProduction.gameObject.SetActive(false);
            uiRoot.mainObject.SetActive(true);

            if (state_machine_.drawGachaBonus)
            {
                var bonusEnd = false;
                state_machine_.scene.uiRoot.popup.OpenBonusPopup(() => {
                    bonusEnd = true;
                });
                // Checks every frame until the popup's close callback sets the flag.
                yield return new WaitWhile(() => bonusEnd == false);
            }

            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                GameSystem.instance.cri_manager.StopBGM(0);
                GameSystem.instance.scene_manager.NextScene(SceneName.HomeMenu, null);
                // NullState registers no handlers, so nothing in the gacha screen reacts while the
                // scene changes.
                state_machine_.SetState<NullState>();
                yield break;
            }

            state_machine_.SetState<ListAPIState>();

            stateCoroutine = null;
            yield return null;
        }

        /// <summary>
        /// Only type 1 (weapon) and type 2 (costume) entries count. An entry is skipped when its
        /// master record is null or belongs to TrainingSelect.MaterialCharaId. The strict
        /// comparison keeps the first item of the top rarity: a costume of rarity 4 followed by a
        /// weapon of rarity 4 gives 4 with type 2.
        /// </summary>
        static int GetMaxRarity(List<GachaAPIData.GachaDrawData> drawDataList, out int maxType)
        {
            var maxRarity = 0;
            maxType = 0;
            var data = GameSystem.instance.master_data_service;
            foreach (var obj in drawDataList)
            {
                if (obj.type == 1)
                {
                    var masterWeapon = data.masterCharacterWeapons[obj.id];
                    if (masterWeapon != null && masterWeapon.characterId != TrainingSelect.MaterialCharaId)
                    {
                        if (maxRarity < masterWeapon.rarity)
                        {
                            maxRarity = masterWeapon.rarity;
                            maxType = obj.type;
                        }
                    }
                }
                else if (obj.type == 2)
                {
                    var masterCostume = data.masterCharacterCostumes[obj.id];
                    if (masterCostume != null && masterCostume.characterId != TrainingSelect.MaterialCharaId)
                    {
                        if (maxRarity < masterCostume.rarity)
                        {
                            maxRarity = masterCostume.rarity;
                            maxType = obj.type;
                        }
                    }
                }
            }
            return maxRarity;
        }
    }
}
