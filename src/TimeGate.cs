/// <summary>
/// Accumulates time toward a limit; ElapsedPercent can pass 1, e.g. limit 2 and 2.5 elapsed gives
/// 1.25; TryTakeElapsed then returns true and zeroes time. Reset with 0 keeps the current limit.
/// </summary>
public class TimeGate
{
    private float _limit;

    public float Elapsed { get; private set; }

    public float ElapsedPercent
    {
        get
        {
            return Elapsed / _limit;
        }
    }

    public bool IsElapsed
    {
        get
        {
            return ElapsedPercent >= 1.0f;
        }
    }

    public TimeGate(float limit)
    {
        Reset();
        _limit = limit;
    }

    public void Update(float delta)
    {
        Elapsed += delta;
    }

    public bool TryTakeElapsed()
    {
        if(Elapsed >= _limit)
        {
            Elapsed = 0.0f;
            return true;
        }

        return false;
    }

    public void Reset(float newLimit = 0.0f)
    {
        if(newLimit != 0.0f)
        {
            _limit = newLimit;
        }

        Elapsed = 0.0f;
    }
}
