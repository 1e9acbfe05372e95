/*
 * Plays a serialized list of states in order once StartSequence is called, each state setting an
 * Animator trigger and playing its sound on this object's AudioSource. Update moves to the first
 * state on the next frame after starting, then to the next one whenever the base layer has left
 * the current state's named animation. After the last state the sequence is marked complete and
 * does nothing more. Reset puts the index before the first state and clears both flags, so
 * StartSequence is needed again.
 */
using UnityEngine;

public class AnimationSequence : MonoBehaviour
{
    private AudioSource _audio;
    private Animator _animator;
    [SerializeField] private AnimationSequenceData[] _states;
    private int _stateIndex;
    private bool _initial;
    private bool _complete;
    private bool _started;
    private AnimationSequenceData _currentState;

    public bool Started => _started;

    private void Start()
    {
        _audio = GetComponent<AudioSource>();
        _animator = GetComponent<Animator>();
        Reset();
    }

    public void StartSequence()
    {
        _started = true;
    }

    private void Update()
    {
        if (!_started)
        {
            return;
        }

        if (IsComplete())
        {
            return;
        }

        // _initial is cleared once the first state has started, so each later state waits for
        // CurrentStateComplete.
        if (_initial || CurrentStateComplete())
        {
            _initial = false;
            NextState();
        }
    }

    private bool CurrentStateComplete()
    {
        // Only layer 0 is checked, and any state other than the named one counts as finished.
        return !_animator.GetCurrentAnimatorStateInfo(0).IsName(_currentState.AnimationName);
    }

    public bool IsComplete()
    {
        return _complete;
    }

    private void NextState()
    {
        // The index starts at -1, so the first call picks element 0; with 3 states the fourth call
        // reaches 3 and completes.
        _stateIndex++;
        Debug.Log($"next state: {_stateIndex}");
        
        if (_stateIndex >= _states.Length)
        {
            _currentState = null;
            _complete = true;
        }
        else
        {
            _currentState = _states[_stateIndex];
            _audio.clip = _currentState.Sound;
            _audio.Play();
            _animator.SetTrigger(_currentState.AnimationTrigger);
        }
    }

    public void Reset()
    {
        _stateIndex =  -1;
        _initial = true;
        _complete = false;
        _started = false;
    }
}

[CreateAssetMenu(menuName = "Animation/Animation Sequence Data")]
public class AnimationSequenceData : ScriptableObject
{
    public string AnimationTrigger;
    public string AnimationName;
    public AudioClip Sound;
}
