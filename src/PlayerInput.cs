/*
 * Turns Unity input into edge events for Target. Each frame it builds a new list of active signals
 * from two axes, two held buttons and two key presses. It compares that list with the previous
 * frame's list. A signal that just appeared calls its On action, and one that just vanished calls
 * Off. Target must be set before the first Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public InputTarget Target;

    /// <summary>
    /// Holds the previous frame's list; replaced at the end of Update so each frame compares only
    /// with the one before.
    /// </summary>
    private List<InputSignal> _lastInputSignals;

    private void Start()
    {
        _lastInputSignals = new List<InputSignal>();
    }

    private void Update()
    {
        // Check non-signal click inputs.
        List<InputSignal> signals = new List<InputSignal>();

        void AddSignalsForAxis(string axis, InputSignal positive, InputSignal negative)
        {
            float value = Input.GetAxis(axis);
            // Dead zone of 0.01: Horizontal at -0.3 adds Left, at 0.5 adds Right, and at 0.005
            // adds nothing; at most one of the pair per axis.
            if (Mathf.Abs(value) > 0.01f)
            {
                if (value < 0.0f)
                {
                    signals.Add(negative);
                }
                else
                {
                    signals.Add(positive);
                }
            }
        }

        void AddSignalsForButton(string button, InputSignal signal)
        {
            // GetButton stays true while held, so the signal persists and the comparison below
            // turns a hold into one On and one Off.
            if (Input.GetButton(button))
            {
                signals.Add(signal);
            }
        }

        void AddSignalForKeyDown(KeyCode key, InputSignal signal)
        {
            // GetKeyDown is true only on the press frame, so these signals last one frame and fire
            // once per press.
            if (Input.GetKeyDown(key))
            {
                signals.Add(signal);
            }
        }
        
        AddSignalsForAxis("Horizontal", InputSignal.Right, InputSignal.Left);
        AddSignalsForAxis("Vertical", InputSignal.Up, InputSignal.Down);
        AddSignalsForButton("Jump", InputSignal.MovementAction);
        AddSignalsForButton("Fire1", InputSignal.Fire1);
        AddSignalForKeyDown(KeyCode.Z, InputSignal.NextGameFlag);
        AddSignalForKeyDown(KeyCode.Escape, InputSignal.QuitGame);

        
        // Check signal changes.
        void CompareAndExecute(InputSignal signal, Action on, Action off)
        {
            // Present now but not last frame calls on; absent now but present last frame calls
            // off; an unchanged state calls nothing.
            if (signals.Contains(signal))
            {
                if (!_lastInputSignals.Contains(signal))
                {
                    on();
                }
            }
            else
            {
                if (_lastInputSignals.Contains(signal))
                {
                    off();
                }
            }
        }

        CompareAndExecute(InputSignal.Left, () =>
        {
            Target.LeftOn();
        }, () => 
        {
            Target.LeftOff();
        });

        CompareAndExecute(InputSignal.Right, () =>
        {
            Target.RightOn();
        }, () => 
        {
            Target.RightOff();
        });

        CompareAndExecute(InputSignal.Up, () =>
        {
            Target.UpOn();
        }, () => 
        {
            Target.UpOff();
        });

        CompareAndExecute(InputSignal.Down, () =>
        {
            Target.DownOn();
        }, () => 
        {
            Target.DownOff();
        });

        CompareAndExecute(InputSignal.MovementAction, () =>
        {
            Target.MovementActionOn();
        }, () => 
        {
            Target.MovementActionOff();
        });

        CompareAndExecute(InputSignal.NextGameFlag, () =>
        {
            Target.NextGameFlagRequested();
        }, () => {});

        CompareAndExecute(InputSignal.Fire1, () =>
        {
            Target.Fire1On();
        }, () =>
        {
            Target.Fire1Off();
        });

        CompareAndExecute(InputSignal.QuitGame, () =>
        {
            Application.Quit();
        }, () => {});

        // Swapped in after all comparisons so every signal is checked against the same previous
        // frame.
        _lastInputSignals = signals;
    }
}
