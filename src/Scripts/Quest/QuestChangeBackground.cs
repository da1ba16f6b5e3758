/*
 * Swaps a background texture. ChangeBackground clears the current texture and starts
 * LoadBackground, which asks the asset bundle loader for the named bundle. The first asset in the
 * bundle becomes the texture, and end_ev runs once the loader's callback has fired, whether or not
 * a bundle came back.
 */
namespace Quest
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class QuestChangeBackground : MonoBehaviour
    {
        [SerializeField]
        private AssetBundleImage _AssetBundleImage;
        [SerializeField]
        private UITexture _BGTexture;

        public void ChangeBackground(string sprite_name, System.Action end_ev)
        {
            this._BGTexture.mainTexture = null;
            this.StartCoroutine(this.LoadBackground(sprite_name, end_ev));
        }

        private IEnumerator LoadBackground(string f_name, System.Action end_ev)
        {
            bool is_finish = false;
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(f_name, (AssetBundle ab) =>
            {
                if (ab != null)
                {
                    string[] allAssetNames = ab.GetAllAssetNames();
                    // Only the first asset name is used. If that asset is not a Texture, the cast
                    // yields null and the background stays empty.
                    Texture texture = ab.LoadAsset(allAssetNames[0]) as Texture;
                    this._BGTexture.mainTexture = texture;
                }
                is_finish = true;
            });
            // A null bundle still sets is_finish, so end_ev runs even when loading produced
            // nothing.
            yield return new WaitWhile(() => !is_finish);
            if (end_ev != null)
            {
                end_ev();
            }
        }

        /// <summary>
        /// Waits until the AssetBundleImage reports ready, then calls end_ev, which must not be
        /// null here.
        /// </summary>
        private IEnumerator ReadyCoroutine(System.Action end_ev)
        {
            yield return new WaitWhile(() => !this._AssetBundleImage.isReady);
            end_ev();
        }
    }
}
