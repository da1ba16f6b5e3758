/*
 * Plays the timed gacha draw animation. Play starts MainCoroutine and returns a wait object that
 * stays pending until that run ends or is disposed. MainCoroutine loads a background chosen by
 * rarity and the sound sheet, and on first use it loads effect templates kept under an inactive
 * child. It then clones effects chosen by rarity, draw type and draw count, and plays two sound
 * effects spaced by seDelay. After totalTime it calls Dispose, which the skip button can also
 * reach early; Dispose stops the run, destroys the clones and unloads the sound sheet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gacha;

namespace Gacha2.UI
{
    public class DrawProduction : MonoBehaviour
    {
        /// <summary>
        /// Lets callers yield on one run: keepWaiting compares the owner's current coroutine with
        /// the one captured here, so it turns false once Dispose sets the field to null or a later
        /// Play replaces it.
        /// </summary>
        private class YieldInstruction : CustomYieldInstruction
        {
            private DrawProduction target;
            private IEnumerator coroutine;

            public YieldInstruction(DrawProduction target, IEnumerator coroutine)
            {
                this.target = target;
                this.coroutine = coroutine;
            }

            public override bool keepWaiting
            {
                get { return target.coroutine == coroutine; }
            }
        }

        [SerializeField]
        private UITexture background;

        [SerializeField]
        private UIButton skipButton;

        [SerializeField]
        private string[] effectAssetNames = new string[0];

        /// <summary>
        /// Indexed by maxRarity in MainCoroutine, so it needs an entry for every rarity value
        /// passed to Play.
        /// </summary>
        [SerializeField]
        private string[] backgroundNames = new string[0];

        [SerializeField]
        private float seDelay;

        [SerializeField]
        private float totalTime;

        /// <summary>
        /// The running MainCoroutine, kept so Dispose can stop it and YieldInstruction can tell
        /// when it ends; null when nothing runs.
        /// </summary>
        private IEnumerator coroutine;

        private List<GameObject> effects = new List<GameObject>();

        /// <summary>
        /// Set when LoadEffect first starts, so templates load once per component; effectDictionary
        /// stays null until that load completes and is then reused by later runs.
        /// </summary>
        private bool startEffectLoad = false;
        private Dictionary<string, GameObject> effectDictionary;

        public CustomYieldInstruction Play(int type, int maxRarity, int count, AssetLoader assetLoader)
        {
            // The enumerator is stored before starting so the returned instruction and Dispose
            // refer to the same run.
            coroutine = MainCoroutine(type, maxRarity, count, assetLoader);
            StartCoroutine(coroutine);

            return new YieldInstruction(this, coroutine);
        }

        public IEnumerator MainCoroutine(int type, int maxRarity, int count, AssetLoader assetLoader)
        {
            background.mainTexture = null;
            skipButton.gameObject.SetActive(true);

            GameSystem.instance.loading_indicator.SetActive(true);

            assetLoader.texture.Load(
                backgroundNames[maxRarity],
                (Texture x) =>
                {
                    background.mainTexture = x;
                }
            );

            if (!startEffectLoad)
            {
                startEffectLoad = true;
                StartCoroutine(LoadEffect());
            }

            GameSystem.instance.cri_manager.LoadACB("gasha_se");

            // PlayEffect reads effectDictionary, so nothing plays until it is assigned and the
            // asset loader, which also covers the background texture, is idle.
            yield return new WaitWhile(
                () =>
                {
                    return assetLoader.IsLoading() || effectDictionary == null;
                }
            );

            GameSystem.instance.loading_indicator.SetActive(false);

            // Effect names use two-digit suffixes: maxRarity 3 gives "ef_ui_gacha_common_04".
            // PlayEffect skips names missing from the dictionary.
            PlayEffect("ef_ui_gacha_common_" + (1 + maxRarity).ToString("00"));

            // Maps maxRarity to a tier: 0 or 1 gives 0 (no extra effect), 2 gives 1, 3 gives 2,
            // and 4 or more gives 3. For example, maxRarity 3 with type 2 plays
            // "ef_ui_gacha_chara_02". Types other than 1 and 2 get no tier effect.
            int effectNumber = 0;

            if (maxRarity >= 2)
            {
                effectNumber = 1;
            }
            if (maxRarity >= 3)
            {
                effectNumber = 2;
            }
            if (maxRarity >= 4)
            {
                effectNumber = 3;
            }

            if (effectNumber > 0)
            {
                if (type == 1)
                {
                    PlayEffect("ef_ui_gacha_wp_" + effectNumber.ToString("00"));
                }
                else if (type == 2)
                {
                    PlayEffect("ef_ui_gacha_chara_" + effectNumber.ToString("00"));
                }
            }

            PlayEffect("ef_ui_gacha_common_" + (1 + maxRarity).ToString("00"));

            // One ball effect per drawn item, numbered from 01; a count of 3 plays _01, _02 and
            // _03.
            for (int i = 0; i < count; i++)
            {
                PlayEffect("ef_ui_gacha_ball_" + (1 + i).ToString("00"));
            }

            GameSystem.instance.cri_manager.PlaySE("gasha_se", "production_2");

            yield return new WaitForSeconds(seDelay);

            GameSystem.instance.cri_manager.PlaySE("gasha_se", "battle_boss_encounter");

            // Waits out the remainder, so the run lasts about totalTime from the first sound
            // effect.
            yield return new WaitForSeconds(totalTime - seDelay);

            // Dispose nulls coroutine, which releases any YieldInstruction waiting on this run.
            Dispose();

            yield return null;
        }

        /// <summary>
        /// Can be called with no run active. The stop and the indicator reset happen only while a
        /// run is stored, but effect clones are always destroyed and the sound sheet is always
        /// unloaded.
        /// </summary>
        public void Dispose()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
                GameSystem.instance.loading_indicator.SetActive(false);
            }

            DestroyAllEffects();
            GameSystem.instance.cri_manager.UnloadACB("gasha_se");
        }

        /// <summary>
        /// Builds the template set by instantiating each loaded prefab under an inactive root below
        /// this object, so templates stay out of view while their clones can be active. Null
        /// prefabs are skipped, and a later prefab with the same name replaces the earlier entry.
        /// </summary>
        private IEnumerator LoadEffect()
        {
            GameObject effectPrefabRoot = new GameObject("EffectPrefabRoot");
            effectPrefabRoot.SetActive(false);
            var effectPrefabRootTransform = effectPrefabRoot.transform;
            effectPrefabRootTransform.SetParent(this.transform, false);

            // Filled locally and published to the field only after every load finishes, so
            // MainCoroutine's wait never sees a partial set.
            var effectDictionary = new Dictionary<string, GameObject>();
            var effectLoader = new CachedLoader<PrefabList>();

            System.Action<PrefabList> callback = (PrefabList x) =>
            {
                if (x != null)
                {
                    foreach (var prefab in x.prefabs)
                    {
                        if (prefab == null) continue;
                        var go = GameObject.Instantiate(prefab);
                        go.name = prefab.name;
                        var transform = go.transform;
                        transform.SetParent(effectPrefabRootTransform, false);
                        Utility.FindSetShader(transform);
                        effectDictionary[prefab.name] = go;
                    }
                }
            };

            foreach (var name in effectAssetNames)
            {
                effectLoader.Load(name, callback);
            }

            yield return new WaitWhile(() => { return effectLoader.IsLoading(); });

            this.effectDictionary = effectDictionary;

            yield return null;
        }

        /// <summary>
        /// Clones a template by name under this object and records it for DestroyAllEffects; when
        /// the name is absent it returns null and records nothing. Requires effectDictionary to be
        /// loaded.
        /// </summary>
        private GameObject PlayEffect(string name)
        {
            GameObject effect = null;
            GameObject src = null;

            effectDictionary.TryGetValue(name, out src);

            if (src != null)
            {
                effect = GameObject.Instantiate(src);
                effect.name = src.name;

                effect.transform.SetParent(transform, false);

                effects.Add(effect);
            }

            return effect;
        }

        /// <summary>
        /// Destroys only the clones made by PlayEffect; templates under the inactive root are kept
        /// for the next run.
        /// </summary>
        private void DestroyAllEffects()
        {
            foreach (var effect in effects)
            {
                GameObject.Destroy(effect);
            }
            effects.Clear();

            skipButton.gameObject.SetActive(false);
        }

        private void Start()
        {
            EventDelegate.Add(skipButton.onClick, OnSkip);
        }

        /// <summary>
        /// Sound effects are stopped before Dispose and the select sound is played after, so the
        /// confirmation sound is not cut off.
        /// </summary>
        private void OnSkip()
        {
            GameSystem.instance.cri_manager.StopSE();
            Dispose();
            GameSystem.instance.cri_manager.PlaySE("common_se", "select");
        }
    }
}
