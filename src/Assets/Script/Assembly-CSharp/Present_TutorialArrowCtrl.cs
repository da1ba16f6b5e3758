/*
 * Positions, rotates and animates the tutorial arrow transform, handing the motion to the
 * TutorialArrowController on the same object.
 */
using UnityEngine;
using Tutorial;

public class Present_TutorialArrowCtrl : MonoBehaviour
{
    [SerializeField]
    private Transform	_Arrow;

    public void SetParam(Vector3 vec)
	{
        this._Arrow.localPosition	= vec;
	}

	public void SetArrowRotate( Quaternion qua )
	{
		_Arrow.localRotation	= qua;
	}


    // プレゼントボックスの矢印実行
	public void play( Vector3 in_from, Vector3 in_to, UITweener.Style in_style )
	{
        // Passes 1.0f, 0.0f and false as fixed trailing arguments; the arrow object must carry a
        // TutorialArrowController.
        this._Arrow.gameObject.GetComponent<TutorialArrowController>().play(in_from, in_to, in_style, 1.0f, 0.0f, false);
	}

	// プレゼントボックスの矢印停止
	public void stop()
	{
        this._Arrow.gameObject.GetComponent<TutorialArrowController>().stop();
	}
}
