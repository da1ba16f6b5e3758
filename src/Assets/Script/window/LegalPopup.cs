/*
 * Shows a legal text chosen by platform and index, fills its placeholder with the contact URL,
 * scales the popup in and routes the back key to ClosePopup, which runs the end action and
 * destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegalPopup : MonoBehaviour
{
  [SerializeField]
  private List<TextAsset> legalAndroid;
  [SerializeField]
  private List<TextAsset> legalIOS;
  [SerializeField]
  private UILabel legallabel;
  [SerializeField]
  private GameObject popup;
  [SerializeField]
  private UIButton close_button_;
  [SerializeField]
  private OpenLabelUrl open_lable_url_;
  private System.Action endAction;

  /// <summary>
  /// 利用規約スワイプ.
  /// </summary>
  /// <param name="legal_type">利用規約の種類.</param>
  public void SetLegal(int legal_type, System.Action action)
  {
    // legal_type indexes the iOS list on iPhone and the Android list on any other platform; the
    // text's first placeholder receives contact_url.
    legallabel.text = string.Format((Application.platform == RuntimePlatform.IPhonePlayer ? legalIOS : legalAndroid)[legal_type].text,
      GameSystem.instance.user_parameter_.contact_url);

    endAction = action;
    PopupDraw();
  }

  /// <summary>
  /// ポップアップを閉じる
  /// </summary>
  public void ClosePopup()
  {
    GameSystem.instance.cri_manager.PlaySE("common_se", "cancel");
    GameSystem.instance.android_backkey.Reset();
    endAction();
    Destroy(this.gameObject);
  }

  /// <summary>
  /// ポップアップを起動して描画
  /// </summary>
  private void PopupDraw()
  {
    GameSystem.instance.android_backkey.Reset();
    GameSystem.instance.android_backkey.SetEvent(ClosePopup);
    LeanTween.scale(popup, Vector3.one, 0.2f);
  }

  void Start()
  {
    // While an opened link is shown the close button is disabled; closing that view redraws the
    // popup, which also registers the back key again, and enables the button.
    open_lable_url_.url_click_action = () =>
    {
      this.close_button_.isEnabled = false;
    };
    open_lable_url_.close_window_action = () =>
    {
      this.PopupDraw();
      this.close_button_.isEnabled = true;
    };
  }

}
