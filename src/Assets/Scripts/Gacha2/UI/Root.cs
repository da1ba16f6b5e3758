/*
 * Sets up the gacha screen's UI when the scene starts. Initialize picks the back button sprite
 * from the pushed scene parameter and selects a tab if the scene was opened with a
 * GachaSceneParameter. It wires the popup's close button and starts loading the background texture
 * and the table window atlas. It also hooks tab selection to switch the main content root while
 * saving and restoring scroll positions. The top and left UI are shown, while the top button bar
 * is hidden during the tutorial.
 */
using Common;
using UnityEngine;

namespace Gacha.UI
{
    /// <summary>
    /// UI関係を管理するクラス
    /// </summary>
    public class Root : MonoBehaviour
    {
        public GameObject mainObject;
        public UIButton backButton;
        public UIButton closingButton;
        public UIButton commerceButton;
        public UIButton shopButton;
        public UIButton probabilityButton;
        [SerializeField]
        UITexture background;
        public UserParamSetting userParamSetting;
        public Popup popup;

        [SerializeField]
        private UISprite probabilityTableWindow;
        public ProbabilityTable probabilityTable;
        public MainContents mainContents;
        public ContentTab contentTab;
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
        /// 初期化処理
        /// </summary>
        public void Initialize(AssetLoader assetLoader)
        {
            // 戻るボタン設定
            var preSceneName = SceneName.HomeMenu;
            // With no pushed parameter, the previous scene counts as HomeMenu, and the back button
            // keeps its default sprite.
            var parameter = GameSystem.instance.scene_manager.GetParameter<PushSceneParameter>();
            if (parameter != null)
            {
                preSceneName = parameter.pop_scene_name_;
            }
            if (preSceneName != SceneName.HomeMenu)
            {
                backButton.GetComponent<UISprite>().spriteName = "common_button_back";
                backButton.normalSprite = "common_button_back";
            }


            // タブが指定されていたら
            if (GameSystem.instance.scene_manager.GetParameter<object>() != null && GameSystem.instance.scene_manager.GetParameter<object>().GetType() == typeof(GachaSceneParameter) )
            {
                // The check above compares the exact runtime type, so only a plain
                // GachaSceneParameter selects a tab.
                var gachaParameter = GameSystem.instance.scene_manager.GetParameter<GachaSceneParameter>();
                contentTab.SetSelectedType(gachaParameter.tabID);
            }

            popup.Initialize();

            // Loads are asynchronous. A null texture or atlas leaves the current background or
            // window sprite unchanged.
            assetLoader.texture.Load("bg_gacha", texture =>
            {
                if (texture != null)
                {
                    background.mainTexture = texture;
                }
            });

            //外部アセットの読み込み
            assetLoader.atlasList.Load("atlas_gacha_n", atlas =>
            {
                if (atlas != null)
                {
                    probabilityTableWindow.atlas = atlas["gacha_win_00"];
                    probabilityTableWindow.spriteName = "gacha_win_00";
                }
            });

            // The current position is saved before the active root changes, and the new root's
            // position is loaded after it, so each tab keeps its own scroll place.
            contentTab.onSelectTab += (type) =>
            {
                //現在のタブ情報を保存してタブを全て閉じ
                mainContents.SavePosition();
                mainContents.SetRootActive(type);
                mainContents.LoadPosition();
            };

            topUI.showUI();
            leftUI.showUI();
            //チュートリアル中はタブを非表示
            if(GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                // During the tutorial the bar is deactivated outright instead of shown.
                topButtonUI.gameObject.SetActive(false);
            }
            else
            {
                topButtonUI.showUI();
            }

        }
    }
}
