/*
 * One day cell of the login bonus sheet. SetData fills the day label, the reward count and the
 * pick-up background, and shows the stamp at full size when the day is already earned. StanpAction
 * fades the stamp in, scales it up and spins it over the given time, then calls endMove through
 * TargetObjectRotateChenge.
 */
using UnityEngine;
using System;

public class LoginItem : MonoBehaviour {
    [SerializeField]
    private UILabel day;
    [SerializeField]
    private UILabel num;
    [SerializeField]
    private UISprite itemBack;
    [SerializeField]
    private UISprite getStanp;

    /// <summary>
    /// The same vector is reused for each rotation step, and only z is changed.
    /// </summary>
    private Vector3 rotateValue = new Vector3(0, 0, 0);

    /// <summary>
    /// A pickUp of 1 swaps in the highlighted background, and other values leave it as it is. In
    /// total mode the stamp is never shown beforehand.
    /// </summary>
    public void SetData(int itemDay, int itemNum, int pickUp, bool isGet, bool isTotal)
    {
        day.text = itemDay.ToString() + "日目";
        num.text = "x" + itemNum.ToString();

        if (pickUp == 1)
        {
            itemBack.spriteName = "plt_01";
        }

        if (isGet && isTotal == false)
        {
            getStanp.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            getStanp.alpha = 1;
            getStanp.gameObject.SetActive(true);
        }
    }

    public void StanpAction(int LoginDay, float time, System.Action endMove, bool isTotal) {

        Vector3 size = Vector3.one;
        size.x = 1.3f;
        size.y = 1.3f;
        size.z = 1.3f;

        getStanp.gameObject.SetActive(true);
        LeanTween.value(getStanp.gameObject, ChengeAlpha, 0, 1, time);
        LeanTween.scale(getStanp.gameObject, size, time);
        TargetObjectRotateChenge(getStanp, 3, endMove, time);
    }

    private void ChengeAlpha(float alpha) {
        getStanp.alpha = alpha;
    }

    /// <summary>
    /// rotateNumを目標に回転し、終了時endActionを呼ぶ
    /// </summary>
    public void TargetObjectRotateChenge(UISprite sprite, int rotateNum, Action endAction, float time = 0.5f, float wait = 0)
    {
        // Full turns in degrees: rotateNum 3 gives 1080.
        float rotate = rotateNum  * 360;

        LeanTween.delayedCall(wait, () => {
            LeanTween.value(sprite.gameObject, RotateChenge, sprite.alpha, rotate, time);

            // endAction fires 2 seconds after the wait, whatever the tween time, so a time longer
            // than 2 ends the spin after the callback.
            LeanTween.delayedCall(2, () =>
            {
                endAction();
            });
        });

    }

    // 回転処理
    private void RotateChenge(float rotateZ)
    {
        rotateValue.z = rotateZ;
        getStanp.gameObject.transform.eulerAngles = rotateValue;
    }

}
