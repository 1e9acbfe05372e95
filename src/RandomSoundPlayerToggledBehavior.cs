/*
 * Plays random clips from an AudioClipPackage while toggled on. Each frame a delay gate advances,
 * and when it elapses any playing clip is stopped and a new one is started, differing from the
 * previous clip when the package has more than one. With WaitClipDone the gate only advances while
 * nothing is playing. Toggling off stops playback unless NoStopOnToggleOff is set.
 */
using System;
using System.Linq;
using UnityEngine;

public class RandomSoundPlayerToggledBehavior: ToggledBehavior
{
    public AudioClipPackage Sounds;
    public SoundPlayerMode DelayMode;
    public bool WaitClipDone;
    public bool NoStopOnToggleOff;
    public float Delay;

    private AudioSource _audio;
    private bool _shouldPlay;
    private TimeGate _clipDelay;
    private AudioClip _lastClip;

    void Start()
    {
        _audio = GetComponent<AudioSource>();
        _clipDelay = new TimeGate(Delay);
        NextDelay();
    }

    private void NextDelay()
    {
        float delay;
        if (DelayMode == SoundPlayerMode.FixedRate)
        {
            delay = Delay;
        } else if (DelayMode == SoundPlayerMode.RandomizedRate)
        {
            // Random.value lies in 0 to 1, so a Delay of 2 gives a wait anywhere from 0 to 2
            // seconds.
            delay = UnityEngine.Random.value * Delay;
        }
        else
        {
            throw new ArgumentOutOfRangeException("DelayMode", $"{DelayMode} not a valid value");
        }
        _clipDelay.Reset(delay);
    }

    public override void ToggleOn()
    {
        _shouldPlay = true;
    }

    public override void ToggleOff()
    {
        _shouldPlay = false;
        if (!NoStopOnToggleOff)
        {
            _audio.Stop();
        }
    }

    private AudioClip NextClip()
    {
        // Excluding the last clip from a one-clip package leaves nothing, so the whole package is
        // picked from and the one clip repeats.
        var clips = Sounds.Clips.Where(c => _lastClip == null || _lastClip != c).ToArray();
        return (clips.Length > 0 ? clips : Sounds.Clips).Random();
    }

    private bool PlayerInPlayableState()
    {
        // False only when WaitClipDone is set and a clip is still playing.
        return !WaitClipDone || !_audio.isPlaying;
    }

    void Update()
    {
        if (_shouldPlay && PlayerInPlayableState())
        {
            // A new delay is drawn each time a clip fires.
            _clipDelay.Update(Time.deltaTime);
            if (_clipDelay.TryTakeElapsed())
            {
                if (_audio.isPlaying)
                {
                    _audio.Stop();
                }
            
                _audio.clip = NextClip();
                _audio.Play();
                _lastClip = _audio.clip;
                NextDelay();
            }
        }
    }
}
