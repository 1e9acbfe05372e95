/*
 * Switches on every ToggledBehavior on this object after a random delay, while the player faces it
 * in the ToggleWhen way and stands within Range. It switches them off again on any frame either
 * condition fails. The component is idle while a required flag is missing or a disabling flag is
 * set. The first time the countdown fires, the flags in SetOnFirstToggle are set.
 */
using System;
using UnityEngine;

public class PlayerFacingBehaviorToggle : MonoBehaviour
{
    public GameStateFlags[] RequiredGameStateFlags;
    public GameStateFlags[] DisableWhenGameFlags;
    public GameStateFlags[] SetOnFirstToggle;
    
    public float Range;
    public float MaximumDelay;
    public float MinimumDelay;
    public float DelayRandomizationFactor;
    public RelativeFacing ToggleWhen;

    private TimeGate _countdown;
    private ToggledBehavior[] _toggles;
    private bool _firstToggleRun;

    private void Start()
    {
        _toggles = GetComponents<ToggledBehavior>();
        _countdown = new TimeGate(MaximumDelay);
        NextDelay();
    }

    private void NextDelay()
    {
        var delay = UnityEngine.Random.Range(MinimumDelay, MaximumDelay);
        // Float Random.Range already stays between the bounds, so this only raises a delay when
        // MaximumDelay is set below MinimumDelay.
        if (delay < MinimumDelay)
        {
            delay = MinimumDelay;
        }
        
        _countdown.Reset(delay);
    }

    private bool InRange()
    {
        return Vector3.Distance(GameController.Instance.Player.Center, transform.position) <= Range;
    }

    private void Update()
    {
        foreach (var f in RequiredGameStateFlags)
        {
            if (!GameController.Instance.IsGameFlagSet(f))
            {
                return;
            }
        }
        
        foreach (var f in DisableWhenGameFlags)
        {
            if (GameController.Instance.IsGameFlagSet(f))
            {
                return;
            }
        }

        // The countdown only accumulates while the player faces this way and is in range; any
        // other frame restarts it with a fresh delay.
        if (GameController.Instance.Player.GetFacing(transform) == ToggleWhen && InRange())
        {
            _countdown.Update(Time.deltaTime);
        
            if (_countdown.TryTakeElapsed())
            {
                foreach (var toggle in _toggles)
                {
                    // The flag flips on the first pass, so the flags are set once, just before the
                    // first toggle turns on; with no toggles they are never set.
                    if (!_firstToggleRun)
                    {
                        FirstToggle();
                    }

                    toggle.ToggleOn();
                }
            }
        }
        else
        {
            NextDelay();
            foreach (var toggle in _toggles)
            {
                toggle.ToggleOff();
            }
        }
    }

    private void FirstToggle()
    {
        _firstToggleRun = true;
        foreach (var f in SetOnFirstToggle)
        {
            GameController.Instance.SetGameFlag(f);
        }
    }

    private void OnDrawGizmos()
    {
        var color = new Color(Color.green.r, Color.green.g, Color.green.b, 0.1f);
        Gizmos.color = color;
        Gizmos.DrawWireSphere(transform.position, Range);
    }
}
