/*
 * Plays a randomly chosen clip from its package on the attached AudioSource, replacing whatever
 * clip was set; Start must run before PlayNext or Stop.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayableSoundPackage : MonoBehaviour
{
    public AudioClipPackage Clips;

    private AudioSource _audio;

    void Start()
    {
        _audio = GetComponent<AudioSource>();
    }

    public void PlayNext()
    {
        var clip = Clips.Clips.Random();
        _audio.clip = clip;
        _audio.Play();
    }

    public void Stop()
    {
        _audio.Stop();
    }
}
