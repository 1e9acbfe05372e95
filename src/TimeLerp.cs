/*
 * Blends a start value to a target over a duration with a supplied lerp function; the fraction may
 * pass 1, and IsComplete zeroes the timer when it reports true.
 */
using System;

public class TimeLerp<T>
{
    private readonly T _startValue;

    private readonly T _targetValue;

    private TimeGate _time;

    private readonly Func<T, T, float, T> _lerp;

    public TimeLerp (T startValue, T targetValue, float duration, Func<T, T, float, T> lerp)
    {
        _startValue = startValue;
        _targetValue = targetValue;
        _lerp = lerp;
        _time = new TimeGate(duration);
    }

    public void Update(float delta)
    {
        _time.Update(delta);
    }

    public bool IsComplete()
    {
        return _time.TryTakeElapsed();
    }

    public T GetTransformedValue()
    {
        return _lerp(_startValue, _targetValue, _time.ElapsedPercent);
    }
}
