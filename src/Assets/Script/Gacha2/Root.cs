/*
 * Sets up the gacha screen when Initialize is called with an asset loader. It takes the return
 * scene from the pushed scene parameter and uses it to adjust the back button and the raid flag.
 * It also initializes the popup, loads the background texture and the probability window atlas
 * through callbacks, and shows the top and side menus. During the tutorial, the top button menu
 * and the listed objects are hidden instead. ActiveArrow shows or hides both gacha arrows
 * together.
 */
using UnityEngine;
using System.Collections.Generic;
using Gacha;
using Common;

namespace Gacha2.UI
{
    public class Root : MonoBehaviour
    {
        public GameObject mainObject;

        public UIButton backButton;
        public UIButton closingButton;  //スクロールを止めるボタン用の親
        public UIButton commerceButton;
        public UIButton shopButton;
        public UIButton probabilityButton;


        public GachaArrow leftArrow;
        public GachaArrow rightArrow;


        [SerializeField]
        private UITexture background;

        /// <summary>
        /// ユーザーのランク関係の情報設定クラス
        /// </summary>
        public UserParamSetting userParamSetting;
        public Popup popup;

        [SerializeField]
        private UISprite probabilityTableWindow;

        public ProbabilityTable probabilityTable;

        public MainContents mainContents;
        public DrawProduction drawProduction;
        public DrawResult drawResult;

        public GameObject mask;


        [SerializeField]
        private MenuUIBase topUI;

        [SerializeField]
        private MenuUIBase topButtonUI;

        [SerializeField]
        private MenuUIBase leftUI;

        /// <summary>
        /// Objects hidden while the user is in the tutorial.
        /// </summary>
        [SerializeField]
        private List<GameObject> tutorial_disables_list_;

        public void Initialize(AssetLoader assetLoader)
        {
            // Stays HomeMenu when no PushSceneParameter was passed.
            SceneName pop_scene_name = SceneName.HomeMenu;

            PushSceneParameter push_scene_param = GameSystem.instance.scene_manager.GetParameter<PushSceneParameter>();

            if (push_scene_param != null)
            {
                pop_scene_name = push_scene_param.pop_scene_name_;
            }

            //戻り先がメニュー以外なら戻るボタンを通常の状態にしておく

            if (pop_scene_name != SceneName.HomeMenu)
            {
                // Both the current sprite and normalSprite are set, so the button keeps the back
                // look when it returns to its normal state.
                backButton.GetComponent<UISprite>().spriteName = "common_button_back";
                backButton.normalSprite = "common_button_back";
            }

            //クエストから来た場合のみレイドの場合を登録


            if (pop_scene_name == SceneName.Quest)
            {
                mainContents.raidStart = true;
            }

            //-----ポップアップの表示設定
            popup.Initialize();

            //-----ローカルファイル

            assetLoader.texture.Load("bg_gacha", (texture) =>
            {
                // These callbacks run when loading completes, and a null result leaves the current
                // texture or atlas in place.
                if (texture != null)
                {
                    background.mainTexture = texture;
                }
            });
            assetLoader.atlasList.Load("atlas_gacha_n", (atlas) =>
            {
                if (atlas != null)
                {
                    // Takes the atlas named "gacha_win_00" from the loaded list and shows the
                    // sprite of the same name.
                    probabilityTableWindow.atlas = atlas["gacha_win_00"];
                    probabilityTableWindow.spriteName = "gacha_win_00";
                }
            });

            //アップデートのメニューの表示設定
            topUI.showUI(null);

            //サイドメニュー表示設定
            leftUI.showUI(null);

            
            //チュートリアル時はBackのみ表示(クエスト終了後とガシャチュートリアル入場前)
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                // The top buttons are switched off here rather than shown, so in the tutorial only
                // the top and side menus stay.
                topButtonUI.gameObject.SetActive(false);
                foreach(var button in tutorial_disables_list_)
                {
                    button.SetActive(false);
                }
            }
            else
            {
                //アップデートのメニューの表示設定
                topButtonUI.showUI(null);
            }


        }

        //左右の矢印の表示非表示
        public void ActiveArrow(bool active)
        {
            leftArrow.gameObject.SetActive(active);
            rightArrow.gameObject.SetActive(active);
        }

    }
}
