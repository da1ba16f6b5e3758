/*
 * Builds iterator coroutines that run for a given number of seconds, reporting eased progress on
 * each step and ending with a callback. The shorter overloads only fill in linear easing and null
 * callbacks before deferring to the full version.
 */
using System.Collections;

namespace Battle.Updater
{

public static class CoroutineTimer
{
    #region Public methods

    public static IEnumerator New(float time, System.Action<float> on_update)
    {
        return New(time, TimeFunc.Linear, on_update, null);
    }

    public static IEnumerator New(float time, System.Func<float, float> time_func, System.Action<float> on_update)
    {
        return New(time, time_func, on_update, null);
    }

    public static IEnumerator New(float time, System.Action on_end)
    {
        return New(time, TimeFunc.Linear, null, on_end);
    }

    public static IEnumerator New(float time, System.Action<float> on_update, System.Action on_end)
    {
        return New(time, TimeFunc.Linear, on_update, on_end);
    }

    /// <summary>
    /// Progress is timer/time passed through time_func. Each step yields a DeltaTime whose value is
    /// then added to the timer. After the loop, on_update receives time_func(1), so the end value
    /// is reached exactly; with a time of 0 the loop is skipped.
    /// </summary>
    public static IEnumerator New(float time, System.Func<float, float> time_func, System.Action<float> on_update, System.Action on_end)
    {
        float timer = 0.0f;
        var delta_time = new DeltaTime();
        while(timer < time)
        {
            if(on_update != null) { on_update(time_func(timer / time)); }
            yield return delta_time;
            timer += delta_time.value;
        }
        if(on_update != null) { on_update(time_func(1.0f)); }
        if(on_end != null) { on_end(); }
    }

    #endregion
}

} // namespace Battle.Updater
