/*
 * Gives one entry point to the tutorial arrow and cursor. Position and rotation calls go straight
 * to the matching controller, and SetEnable shows or hides both objects together. Play and stop
 * affect only the arrow.
 */
using UnityEngine;

public class Present_TutorialCtrl : MonoBehaviour
{

	[SerializeField]
	private Present_TutorialArrowCtrl _ArrowCtrl;
	[SerializeField]
	private Present_TutorialCursorCtrl _CursorCtrl;



	public void SetArrowParam( Vector3 vec )
	{
		this._ArrowCtrl.SetParam( vec );
	}


	public void SetArrowRotate( Quaternion qua )
	{
		this._ArrowCtrl.SetArrowRotate( qua );
	}


	public void  SetCursorParam( Vector3 vec , int width , int height )
	{
		this._CursorCtrl.SetParam( vec , width , height  );
	}



	public void SetEnable( bool flag )
	{
		// Both objects follow the same flag, so this method never shows the arrow and cursor
		// apart.
		this._ArrowCtrl.gameObject.SetActive( flag );		
		this._CursorCtrl.gameObject.SetActive( flag );		
	}

	//プレゼントボックスの矢印実行
	public void play( Vector3 in_from, Vector3 in_to, UITweener.Style in_style )
	{
		this._ArrowCtrl.play( in_from, in_to, in_style );
	}

	// プレゼントボックスの矢印停止
	public void stop()
	{
		this._ArrowCtrl.stop();
	}


}
