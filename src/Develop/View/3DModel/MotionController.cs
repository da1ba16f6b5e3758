/*
 * Drives a character's body and face Animators along with its head-look, eye-look and spring-bone
 * helpers. Play and CrossFade start body states, and an optional callback runs from a coroutine
 * when a non-looping state ends. A face state's numeric value decides which auto-blink flags are
 * cleared. SetAnimator and SetFaceAnimator must run before the play methods, and the face
 * controller is saved so it can be restored later. Each LateUpdate applies head look, eye look and
 * spring bones in that order.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// モーション制御クラス
/// </summary>
public class MotionController : MonoBehaviour
{
    private Animator animator_ = null;
    private Animator face_animator_ = null;
    private RuntimeAnimatorController face_anim_controller_ = null;
    [SerializeField]
    private HeadLookController head_look_controller_ = null;
    private EyeLookController eye_look_controller_ = null;
    private SpringBoneInitializer sb_initializer_ = null;
    
    /// <summary>
    /// A looping state always counts as playing. Any other state counts as playing while
    /// normalizedTime floors to 0: 0.7 is playing, and 1.0 is finished.
    /// </summary>
    public bool IsPlaying()
    {
        if (this.IsLoop())
        {
            return true;
        }
        return this.GetLoopCount() == 0;
    }

    public bool IsLoop()
    {
        return this.animator_.GetCurrentAnimatorStateInfo(0).loop;
    }

    public int GetLoopCount()
    {
        return Mathf.FloorToInt(this.animator_.GetCurrentAnimatorStateInfo(0).normalizedTime);
    }

    public bool IsState(string state)
    {
        return this.animator_.GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    public void SetAnimator(Animator animator)
    {
        SetAnimator(animator, ref this.animator_, false);
    }

    public void SetFaceAnimator(Animator face_animator)
    {
        SetAnimator(face_animator, ref this.face_animator_, true);
    }

    public void SetAnimatorController(RuntimeAnimatorController anim_controller)
    {
        this.SetAnimatorController(this.animator_, anim_controller, false);
    }

    public void SetFaceAnimatorController(RuntimeAnimatorController face_anim_controller)
    {
        this.SetAnimatorController(this.face_animator_, face_anim_controller, true);
    }

    public void Play(string state, float normalize_time, Action callback = null)
    {
        // Layer -1 plays the first layer that has a state of this name, starting at
        // normalize_time, where 0 is the beginning.
        this.animator_.Play(state, -1, normalize_time);
        if (null != callback)
        {
            StartCoroutine(this.EndAnimation(state, callback));
        }
    }

    public void CrossFade(string state, float fade_time = 0.5f, float normalize_time = float.NegativeInfinity, Action callback = null)
    {
        this.animator_.CrossFade(state, fade_time, -1, normalize_time);
        if (null != callback)
        {
            StartCoroutine(this.EndAnimation(state, callback));
        }
    }

    /// <summary>
    /// Skipped entirely while the face object is inactive. The value from Utility.intParse drives
    /// the flags: 0 plays eye_none and mouth_none and clears both auto-blink flags, 3000 and above
    /// clears mouth blink, and 1000 to 2999 clears eye blink. For example, "1005" turns off eye
    /// blinking only, and other values change no flag.
    /// </summary>
    public void FacePlay(string state)
    {
        if (this.face_animator_.gameObject.activeInHierarchy)
        {
            int num = Utility.intParse(state);
            if (num == 0)
            {
                this.face_animator_.Play("eye_none");
                this.face_animator_.Play("mouth_none");
                this.face_animator_.SetBool("eye_auto_blink", false);
                this.face_animator_.SetBool("mouth_auto_blink", false);
            }
            else if (3000 <= num)
            {
                this.face_animator_.SetBool("mouth_auto_blink", false);
            }
            else if (1000 <= num)
            {
                this.face_animator_.SetBool("eye_auto_blink", false);
            }
            this.face_animator_.Play(state);
        }
    }

    /// <summary>
    /// Applies the same flag rules as FacePlay, but runs even while the face object is inactive and
    /// blends into the state instead of switching at once.
    /// </summary>
    public void FaceCrossFade(string state, float fade_time = 0.5f)
    {
        int num = Utility.intParse(state);
        if (num == 0)
        {
            this.face_animator_.Play("eye_none");
            this.face_animator_.Play("mouth_none");
            this.face_animator_.SetBool("eye_auto_blink", false);
            this.face_animator_.SetBool("mouth_auto_blink", false);
        }
        else if (3000 <= num)
        {
            this.face_animator_.SetBool("mouth_auto_blink", false);
        }
        else if (1000 <= num)
        {
            this.face_animator_.SetBool("eye_auto_blink", false);
        }
        this.face_animator_.CrossFade(state, fade_time);
    }

    /// <summary>
    /// Replaces any existing segments with a single neck-to-head segment, roots it at chest, and
    /// then calls Init.
    /// </summary>
    public void InitHeadLookController(Transform neck, Transform head, Transform chest)
    {
        this.head_look_controller_.segments = new BendingSegment[]{
			new BendingSegment()
			{
				firstTransform = neck,
				lastTransform = head,
				thresholdAngleDifference = 0.25f,
				bendingMultiplier = 0.6f,
				maxAngleDifference = 15f,
				maxBendingAngle = 50f,
				responsiveness = 5f
			}
		};
        this.head_look_controller_.rootNode = chest;
        this.head_look_controller_.headLookVector = Vector3.back;
        this.head_look_controller_.Init();
    }

    public void InitEyeLookController(Transform face)
    {
        // GetComponent yields null when the face has no EyeLookController, and LateUpdate then
        // skips eye look.
        this.eye_look_controller_ = face.GetComponent<EyeLookController>();
    }

    public void SetHeadLookOverrideAnim(bool is_override)
    {
        this.head_look_controller_.overrideAnimation = is_override;
    }

    public void SetHeadLookTransform(Transform target)
    {
        this.head_look_controller_.SetTargetTransform(target);
    }

    public void SetHeadLookPosition(Vector3 target)
    {
        this.head_look_controller_.SetTargetPosition(target);
    }

    public void SetEyeLookTransform(Transform target)
    {
        this.eye_look_controller_.SetTargetTransform(target);
    }

    public void SetEyeLookPosition(Vector3 target)
    {
        this.eye_look_controller_.SetTargetPosition(target);
    }

    public void LookHeadTarget(bool look_target, bool immediate = false)
    {
        this.head_look_controller_.look_target_ = look_target;
        this.head_look_controller_.immediate_ = immediate;
    }

    public void LookEyeTarget(bool look_target, bool immediate = false)
    {
        this.eye_look_controller_.look_target_ = look_target;
        this.eye_look_controller_.immediate_ = immediate;
    }

    public void SetSpringBoneInitializer(SpringBoneInitializer sb_initializer)
    {
        this.sb_initializer_ = sb_initializer;
    }

    public void Move(Vector3 pos, float time)
    {
        // LeanTween animates this object's local position over time seconds. TweenCancel on this
        // object stops it.
        LeanTween.moveLocal(this.gameObject, pos, time);
    }

    public void Rotate(Vector3 angle, float time)
    {
        LeanTween.rotateLocal(this.gameObject, angle, time);
    }

    public void TweenCancel( GameObject in_target ){
        LeanTween.cancel( in_target );
    }

    /// <summary>
    /// LateUpdate runs after the Animator has posed the model this frame, so look rotations and
    /// spring bones are applied on top of that pose.
    /// </summary>
    private void LateUpdate()
    {
        if (null != this.head_look_controller_)
        {
            this.head_look_controller_.Look();
        }
        if (null != this.eye_look_controller_)
        {
            this.eye_look_controller_.Look();
        }
        if (null != this.sb_initializer_)
        {
            this.sb_initializer_.SpringUpdate();
        }
    }

    /// <summary>
    /// For the body, the previous animator's controller, if there is one, moves onto the new
    /// animator and replaces its own. For the face, the new animator's controller is saved in
    /// face_anim_controller_ and reassigned. Rebind rebuilds the Animator's bindings to its
    /// hierarchy.
    /// </summary>
    private void SetAnimator(Animator src, ref Animator dst, bool is_face)
    {
        RuntimeAnimatorController anim_controller = null;
        if (null != dst)
        {
            anim_controller = dst.runtimeAnimatorController;
        }
        dst = src;
        dst.Rebind();

        if (is_face)
        {
            // 表情のアニメーションコントローラーは退避しておく
            // 理由は、IDが無いエフェクトを表示している間は表情用のアニメーションコントローラーを外しているため
            // そのあと、IDが有るエフェクトを表示しても表情用のアニメーションコントローラーが復活しないため
            // 復活する為にIDが無いエフェクト-IDが有るエフェクトを切り替えた際にアニメーションコントローラーを外したり付けたりを一度行っている
            this.face_anim_controller_ = src.runtimeAnimatorController;
            this.SetAnimatorController(dst, src.runtimeAnimatorController, true);
        }
        else if (null != anim_controller)
        {
            this.SetAnimatorController(dst, anim_controller, false);
        }
    }

    /// <summary>
    /// With is_face, a null controller restores the one saved by SetFaceAnimator instead of
    /// removing the controller.
    /// </summary>
    private void SetAnimatorController(Animator animator, RuntimeAnimatorController anim_controller, bool is_face = false)
    {
        // FaceAnimatorを引き継げる状況であれば引継ぐ
        // 理由は、IDが無いエフェクトを表示している間は表情用のアニメーションコントローラーを外しているため
        // そのあと、IDが有るエフェクトを表示しても表情用のアニメーションコントローラーが復活しないため
        // 復活する為にIDが無いエフェクト-IDが有るエフェクトを切り替えた際にアニメーションコントローラーを外したり付けたりを一度行っている
        if (is_face && null == anim_controller)
        {
            anim_controller = this.face_anim_controller_;
        }
        animator.runtimeAnimatorController = anim_controller;
        animator.Rebind();
    }

    /// <summary>
    /// Checks each frame until the state is current, because it may not be current right after Play
    /// or CrossFade, and ends without calling back if that state loops. It then waits until the
    /// state finishes or another state replaces it, and calls back in either case.
    /// </summary>
    IEnumerator EndAnimation(string state, Action callback)
    {
        while (!this.IsState(state))
        {
            yield return null;
        }

        if (this.IsLoop())
        {
            yield break;
        }

        while (this.IsPlaying() && this.IsState(state))
        {
            yield return null;
        }

        if (null != callback)
        {
            callback();
            callback = null;
        }
    }
}
