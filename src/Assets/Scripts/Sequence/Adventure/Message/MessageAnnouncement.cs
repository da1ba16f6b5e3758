/*
 * Plays a short announcement of up to three images with sound effects. LoadImage loads each named
 * asset bundle and waits until every requested texture is in. PositionSetting then places the
 * images, and StartAnnouncement scales them in one after another and fades the panel. After the
 * given wait it hides the object and calls the caller's callback. SetMessageSetting may be called
 * beforehand to fix an image's position and target scale; images it has not positioned are laid
 * out automatically.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Adventure
{
	public class MessageAnnouncement : MonoBehaviour {

        [SerializeField]
        private UIPanel        base_panel_;
        [SerializeField]
        private UITexture      first_image_;
        [SerializeField]
        private UITexture      second_image_;
        [SerializeField]
        private UITexture      third_image_;
        [SerializeField]
        private UISprite       fade_bg_;

        /// <summary>
        /// Target scales the images tween up to; they stay at one unless SetMessageSetting sets
        /// them.
        /// </summary>
        Vector3 first_scale_  = Vector3.one;
        Vector3 second_scale_ = Vector3.one;
        Vector3 third_scale_  = Vector3.one;

        /// <summary>
        /// 位置の設定
        /// </summary>
        /// <param name="position_x"></param>
        /// <param name="position_y"></param>
        /// <param name="position_z"></param>
        /// <param name="scale"></param>
        /// <param name="id"></param>
        private bool first_setting  = false;
        /// <summary>
        /// These flags record that SetMessageSetting fixed the first or second image's position, so
        /// PositionSetting leaves that image where it is.
        /// </summary>
        private bool second_setting = false;
        /// <summary>
        /// id picks the image: 0, 1 or 2, and any other id does nothing. The scale applies equally
        /// to all three axes, e.g. scale 1.5 gives (1.5, 1.5, 1.5).
        /// </summary>
        public void SetMessageSetting(float position_x, float position_y, float position_z, float scale, int id)
        {
            if(id == 0)
            {
                first_image_.transform.localPosition = new Vector3(position_x, position_y, position_z);
                first_scale_  = new Vector3(scale, scale, scale);
                first_setting = true;
            }
            else if(id == 1){
                second_image_.transform.localPosition = new Vector3(position_x, position_y, position_z);
                second_scale_  = new Vector3(scale, scale, scale);
                second_setting = true;
            }
            else if(id == 2)
            {
                third_image_.transform.localPosition = new Vector3(position_x, position_y, position_z);
                third_scale_ = new Vector3(scale, scale, scale);
            }
        }

        /// <summary>
        /// テクスチャのアタッチ
        /// </summary>
        /// <param name="wait"></param>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <param name="third"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        private float announcement_time = 0f;
        private Action endAction = null;
        /// <summary>
        /// Runs as a coroutine that the caller must start. The callback is stored and invoked only
        /// when the announcement's timer runs out, not when loading ends.
        /// </summary>
        public IEnumerator LoadImage(float wait, string first, string second, string third, Action callBack)
        {
            endAction = callBack;

            fade_bg_.gameObject.SetActive(true);

            bool firstLoad     = false;
            // Images with no bundle name start as already loaded, so the wait loop below does not
            // block on them; only the first image is always requested.
            bool secondLoad    = true;
            bool thirdLoad     = true;
            // Counts finished loads. After the wait it equals one plus the number of non-empty
            // second and third names, and it picks the layout and the timeline.
            int  textureCount  = 0;
            announcement_time = wait;
            GameSystem.instance.assetbundle_loader.LoadAssetBundle(first, (AssetBundle ab) =>
            {
                first_image_.mainTexture = ab.LoadAsset<Texture>(ab.GetAllAssetNames()[0]);
                first_image_.MakePixelPerfect();
                // Zero scale keeps the image invisible until StartAnnouncement tweens it up.
                first_image_.transform.localScale = UnityEngine.Vector3.zero;
                firstLoad = true;
                textureCount ++;
            });

            if (second != string.Empty)
            {
                secondLoad = false;
                GameSystem.instance.assetbundle_loader.LoadAssetBundle(second, (AssetBundle ab) =>
                {
                    second_image_.mainTexture = ab.LoadAsset<Texture>(ab.GetAllAssetNames()[0]);
                    second_image_.MakePixelPerfect();
                    second_image_.transform.localScale = UnityEngine.Vector3.zero;
                    secondLoad = true;
                    textureCount ++;
                });
            }

            if (third != string.Empty)
            {
                thirdLoad = false;
                GameSystem.instance.assetbundle_loader.LoadAssetBundle(third, (AssetBundle ab) =>
                {
                    third_image_.mainTexture = ab.LoadAsset<Texture>(ab.GetAllAssetNames()[0]);
                    third_image_.MakePixelPerfect();
                    third_image_.transform.localScale = UnityEngine.Vector3.zero;
                    thirdLoad = true;
                    textureCount ++;
                });
            }

            // Polls once per frame until every requested load callback has run.
            while (!firstLoad || !secondLoad || !thirdLoad)
            {
                yield return null;
            }

            PositionSetting(textureCount);
        }

        /// <summary>
        /// テクスチャの位置を変更
        /// </summary>
        private void PositionSetting(int textureCount)
        {
            // Loads the sound-effect sheet used by the announcement; the end timer in
            // StartAnnouncement unloads it.
            GameSystem.instance.cri_manager.LoadACB("battle_se");
            if (textureCount == 1)
            {
                if(!first_setting)
                {
                    first_image_.transform.localPosition = Vector3.zero;
                }

                StartAnnouncement(textureCount);
            }
            else
            {
                if (!first_setting)
                {
                    // Integer division splits the screen height among the images. With height 1080
                    // and two images, 1080/2/2 gives 270, so the first image sits at x -270 and
                    // the second at x 270.
                    first_image_.transform.localPosition = new Vector3(-(Screen.height / textureCount) / 2, 0f, 0f);
                }

                if (!second_setting)
                {
                    second_image_.transform.localPosition = new Vector3(Screen.height / textureCount / 2, 0f, 0f);
                }

                StartAnnouncement(textureCount);
            }
        }

        /// <summary>
        /// 演出スタート
        /// </summary>
        private void StartAnnouncement(int textureCount)
        {
            // One image grows over 0.5 s, its sound plays at 0.5 s and the fade starts at 1 s. Two
            // images grow at 0 and 0.5 s, with sounds at 0.5 and 1 s and the fade at 1.5 s. Three
            // images add the third at 1.5 s, a different sound at 2 s, and the fade at 3 s.
            if(textureCount == 1)
            {
                LeanTween.scale(first_image_.gameObject, first_scale_, 0.5f);

                LeanTween.delayedCall(0.5f, () =>
                {
                    GameSystem.instance.cri_manager.PlaySE("battle_se", "flame_l");
                });

                LeanTween.delayedCall(1f, () =>
                {
                    // Tweens the panel alpha from 1 to 0 over one second, using BaseHide.
                    LeanTween.value(base_panel_.gameObject, BaseHide, 1f, 0f, 1f);
                });
            }

            else if (textureCount == 2)
            {
                LeanTween.scale(first_image_.gameObject, first_scale_, 0.5f);

                LeanTween.delayedCall(0.5f, () =>
                {
                    GameSystem.instance.cri_manager.PlaySE("battle_se", "flame_l");

                    LeanTween.scale(second_image_.gameObject, second_scale_, 0.5f);

                    LeanTween.delayedCall(0.5f, () =>
                    {
                        GameSystem.instance.cri_manager.PlaySE("battle_se", "flame_l");
                    });
                });

                LeanTween.delayedCall(1.5f, () =>
                {
                    LeanTween.value(base_panel_.gameObject, BaseHide, 1f, 0f, 1f);
                });
            }
            else
            {
                LeanTween.scale(first_image_.gameObject, first_scale_, 0.5f);

                LeanTween.delayedCall(0.5f, () =>
                {
                    GameSystem.instance.cri_manager.PlaySE("battle_se", "flame_l");

                    LeanTween.scale(second_image_.gameObject, second_scale_, 0.5f);

                    LeanTween.delayedCall(0.5f, () =>
                    {
                        GameSystem.instance.cri_manager.PlaySE("battle_se", "flame_l");
                    });
                });

                LeanTween.delayedCall(1.5f, () =>
                {
                    LeanTween.scale(third_image_.gameObject, third_scale_, 0.5f);

                    LeanTween.delayedCall(0.5f, () =>
                    {
                        GameSystem.instance.cri_manager.PlaySE("battle_se", "giant_bullet");
                    });
                });

                LeanTween.delayedCall(3f, () =>
                {
                    LeanTween.value(base_panel_.gameObject, BaseHide, 1f, 0f, 1f);
                });
            }

            // This end timer runs independently of the timelines above. announcement_time
            // therefore has to cover the chosen sequence, e.g. 4 s for three images (the fade
            // starts at 3 s and lasts 1 s), or the object is hidden mid-animation.
            LeanTween.delayedCall(announcement_time, () =>
            {
                GameSystem.instance.cri_manager.UnloadACB("battle_se");
                this.gameObject.SetActive(false);
                endAction();
            });
        }

        /// <summary>
        /// 背景を閉じる
        /// </summary>
        /// <param name="alpha"></param>
        private void BaseHide(float alpha)
        {
            base_panel_.alpha = alpha;
        }
	}
}
