/*
 * Shows a hand and a touch marker that follow the pointer while the home screen is being stroked.
 * activeTouchUpdate, called repeatedly, switches both on and moves them to the pointer.
 * deactiveTouch hides them, and setVisibleNadeSucsess switches the success camera on or off.
 */
using UnityEngine;

namespace HomeMenu
{
  public class HomeNadeControler:MonoBehaviour
  {
    [SerializeField] UnityEngine.Camera hand_camera_;
    [SerializeField] UnityEngine.GameObject hand_;

    [SerializeField] UnityEngine.Camera nade_touch_camera_;
    [SerializeField] UnityEngine.GameObject nade_touch_;

    [SerializeField] UnityEngine.Camera nade_sucsess_camera_;

    /// <summary>
    /// ホーム画面撫でなで更新
    /// </summary>
    public void activeTouchUpdate()
    {
      if ( ! hand_.activeSelf )
      {
        this.hand_.SetActive( true );
      }

      // Input.mousePosition has z 0, so the converted point is taken at distance 0 from
      // hand_camera_.
      this.hand_.transform.position = this.hand_camera_.ScreenToWorldPoint( Input.mousePosition  );


      if ( ! this.nade_touch_camera_.gameObject.activeSelf )
      {
        this.nade_touch_camera_.gameObject.SetActive( true );
      }

      // The marker object itself is never toggled. Its visibility goes through nade_touch_camera_,
      // which deactiveTouch switches off again.
      this.nade_touch_.transform.position = this.nade_touch_camera_.ScreenToWorldPoint( Input.mousePosition );
    }

    /// <summary>
    /// ホーム画面なで終了
    /// </summary>
    public void deactiveTouch()
    {
      if ( hand_.activeSelf )
      {
        this.hand_.SetActive( false );
      }

      if ( this.nade_touch_camera_.gameObject.activeSelf )
      {
        this.nade_touch_camera_.gameObject.SetActive( false );
      }

    }

    /// <summary>
    /// なで成功エフェクトをアクティブ可する
    /// </summary>
    public void setVisibleNadeSucsess( bool in_visible )
    {
      if ( in_visible )
      {
        this.nade_sucsess_camera_.gameObject.SetActive( true );
      }
      else
      {
        this.nade_sucsess_camera_.gameObject.SetActive( false );
      }
    }

 }

}
