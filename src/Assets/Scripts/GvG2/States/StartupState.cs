/*
 * Runs the first-time setup of the GvG2 scene. It shows the loading indicator while it loads the
 * map background and the icon atlas from asset bundles, then starts the BGM and the scene. If no
 * guild list is cached, it has the user pick a guild, submits the pick and fetches the guild list.
 * Only after all of this does it route through SetStateFromParameter. Setting startup_ on entry
 * makes PartyAPIState skip this state on later passes.
 */
using System.Collections;
using WebClient.API;

namespace GvG2.States
{
    public class StartupState : StateBase_NotComponent<StateMachine>
    {
        private IEnumerator state_coroutine_;

        public StartupState()
        {
        }

        public override void OnEnter()
        {
            // Set on entry, so any later PartyAPIState pass goes straight to
            // SetStateFromParameter.
            state_machine_.startup_ = true;

            state_coroutine_ = StateCoroutine();
            state_machine_.scene_.StartCoroutine(state_coroutine_);
        }

        public override void OnExit()
        {
            if (null != state_coroutine_)
            {
                state_machine_.scene_.StopCoroutine(state_coroutine_);
            }
        }

        private IEnumerator StateCoroutine()
        {
            var scene = state_machine_.scene_;
            // Assets load before the scene is started, so the background and atlas are ready when
            // it appears.
            yield return LoadCoroutine();

            GameSystem.instance.cri_manager.PlayBGM("main_bgm", "home", null, 500);
            GameSystem.instance.scene_manager.StartScene(null);

            {
                // Guild selection runs only when no guild list response is cached in the scene
                // parameter.
                if (null == scene.scene_parameter.guild_list_response_)
                {
                    // The guild pick is submitted first, then the guild list is fetched.
                    yield return SelectGuildCoroutine();
                    yield return APICoroutines.GetGuildListCotouine(scene);
                }
            }

            // Cleared before the state change, so OnExit has nothing left to stop.
            state_coroutine_ = null;
            state_machine_.SetStateFromParameter();
            yield return null;
        }

        private IEnumerator LoadCoroutine()
        {
            GameSystem.instance.loading_indicator.SetActive(true);

            {
                var callbacked = false;
                // The loader reports back through a callback. The flag ends the WaitWhile below
                // only once that callback has run, whatever the result.
                GameSystem.instance.assetbundle_loader.LoadAssetBundle("bg_gvg_map", (asset_bundle) =>
                {
                    callbacked = true;
                    var background = LoadAssetBundle<UnityEngine.Texture>(asset_bundle);
                    // A missing bundle or asset leaves the current background in place.
                    if (null != background)
                    {
                        state_machine_.scene_.ui_root.background.mainTexture = background;
                    }
                });
                yield return new UnityEngine.WaitWhile(() => false == callbacked);
            }

            {
                var callbacked = false;
                GameSystem.instance.assetbundle_loader.LoadAssetBundle("gvg_icon", (asset_bundle) =>
                {
                    callbacked = true;
                    var gvg_icon = LoadAssetBundle<UnityEngine.GameObject>(asset_bundle);
                    // The atlas is taken from the UIAtlas component on the loaded prefab's root
                    // object.
                    if (null != gvg_icon)
                    {
                        state_machine_.scene_.gvg_icon = gvg_icon.GetComponent<UIAtlas>();
                    }
                });
                yield return new UnityEngine.WaitWhile(() => false == callbacked);
            }

            GameSystem.instance.loading_indicator.SetActive(false);
        }

        private IEnumerator TutorialCoroutine()
        {
            yield return null;
        }

        private IEnumerator SelectGuildCoroutine()
        {
            var scene = state_machine_.scene_;
            var window = scene.ui_root.guild_select_window;
            window.Open(scene.scene_parameter.event_id_);
            // Waits for the user to close the window, then sends the guild_id the window holds.
            yield return new UnityEngine.WaitWhile(() => window.is_open);

            yield return APICoroutines.SelectGuildCoroutine(scene, window.guild_id);
        }

        /// <summary>
        /// Returns the bundle's first listed asset cast to T. It returns null when the bundle is
        /// null or holds no assets, which callers check for before use.
        /// </summary>
        private static T LoadAssetBundle<T>(UnityEngine.AssetBundle asset_bundle) where T : UnityEngine.Object
        {
            var asset = (T)null;
            if (null != asset_bundle)
            {
                var asset_names = asset_bundle.GetAllAssetNames();
                if (0 < asset_names.Length)
                {
                    asset = asset_bundle.LoadAsset<T>(asset_names[0]);
                }
            }
            return asset;
        }
    }
}
