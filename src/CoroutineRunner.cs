using System;
using System.Collections;
using UnityEngine;

public static class CoroutineRunner
{
    /// <summary>
    /// Pass in a lambda or a function that uses a percentDone value to do something for a certain duration
    /// </summary>
    public static IEnumerator LerpTime(float duration, Action<float> lerpAction, float resolution = 0.02f)
    {
        // The loop stops short of duration, so the action is given 1.0 once after it and the
        // final value is always set.
        for (float i = 0; i < duration; i += resolution)
        {
            var percentDone = i / duration;
            
            lerpAction.Invoke(percentDone);
            
            // Real waits are at least one frame long, so a small resolution stretches the total
            // time beyond duration.
            yield return new WaitForSeconds(resolution);
        }

        lerpAction.Invoke(1f);
    }

    public static IEnumerator LerpFloat(float duration, float initial, float target, Action<float> setFloat, float resolution = 0.02f)
    {
        return LerpTime(duration, (percentDone) =>
        {
            var interpolated = Mathf.Lerp(initial, target, percentDone);
            setFloat.Invoke(interpolated);
        }, resolution);
    }
}
