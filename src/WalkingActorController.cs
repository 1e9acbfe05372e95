/*
 * Cycles a WalkingActor through its WalkPattern's states in order, wrapping after the last, and
 * starts or stops walking as each state begins.
 */
using UnityEngine;

public class WalkingActorController : MonoBehaviour
{
    private WalkingActor _target;
    private int _currentState = -1;
    public WalkPattern Routine;
    private TimeGate _currentStateTimer;
    private WalkPatternData[] _states;

    public void Start()
    {
        _states = Routine.States;
        _target = GetComponent<WalkingActor>();
    }
    
    public void Update()
    {
        // The first Update has no timer, so state 0 starts at once; NextState always sets a timer
        // before it is advanced below.
        if (_currentStateTimer == null || _currentStateTimer.TryTakeElapsed())
        {
            NextState();
        }
        
        _currentStateTimer.Update(Time.deltaTime);
    }

    private void NextState()
    {
        _currentState++;
        if (_currentState >= _states.Length)
        {
            _currentState = 0;
        }
        
        var state = _states[_currentState];

        // A duration grows by up to its own length times the factor: 2 s with factor 0.5 gives 2
        // to 3 s.
        var randomFactor = Random.value * state.Duration * Routine.RandomizationFactor;
        var time = state.Duration + randomFactor;
        _currentStateTimer = new TimeGate(time);

        if (state.Direction == HorizontalDirection.None)
        {
            _target.StopWalking();
            return;
        }
        
        _target.StartWalking(state.Direction);
    }
}
