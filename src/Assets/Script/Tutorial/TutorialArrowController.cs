/*
 * Plays a TweenPosition on a tutorial arrow; every play overload that takes positions fills
 * defaults (Once style, 1 second, no delay, local space) and ends in the six-argument version.
 */
using UnityEngine;

namespace Tutorial{
public class TutorialArrowController : MonoBehaviour
{
    [SerializeField]
    TweenPosition       tween_position_ = null;

    #region playArrowFunction

    /// <summary>
    /// Plays the tween with whatever from, to and timing it already holds.
    /// </summary>
    public void play ()
    {
        tween_position_.PlayForward ();
    }

    public void play (Vector3 in_from, Vector3 in_to)
    {
        play (in_from, in_to
            , UITweener.Style.Once, 1f, 0f, false);
    }

    public void play (Vector3 in_from, Vector3 in_to, UITweener.Style in_style)
    {
        play (in_from, in_to
            , in_style, 1f, 0f, false);
    }

    public void play (Vector3 in_from, Vector3 in_to, UITweener.Style in_style, float in_duration)
    {
        play (in_from, in_to
            , in_style, in_duration, 0f, false);
    }

    public void play (Vector3 in_from, Vector3 in_to, UITweener.Style in_style, float in_duration, float in_delay)
    {
        play (in_from, in_to
            , in_style, in_duration, in_delay, false);
    }

    public void play (Vector3 in_from, Vector3 in_to
        , UITweener.Style in_style, float in_duration, float in_delay, bool in_world_space)
    {
        tween_position_.from = in_from;
        tween_position_.to = in_to;
        tween_position_.duration = in_duration;
        tween_position_.delay = in_delay;
        tween_position_.worldSpace = in_world_space;

        tween_position_.style = in_style;
        tween_position_.enabled = true;

        // ResetToBeginning restarts the tween, then the transform is placed at from immediately
        // instead of waiting for the tween's first update.
        tween_position_.ResetToBeginning ();
        tween_position_.PlayForward ();

        tween_position_.transform.localPosition = tween_position_.from;
    }

    /// <summary>
    /// Disabling the tween stops its updates, and the arrow returns to the last from position set.
    /// </summary>
    public void stop ()
    {
        tween_position_.enabled = false;
        tween_position_.transform.localPosition = tween_position_.from;
    }

    #endregion
}
}
