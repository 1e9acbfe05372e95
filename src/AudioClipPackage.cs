/*
 * Clips come from the inspector or, when none are assigned, are loaded on first access from
 * Resources under Audio/SoundEffects/{Folder}.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Audio/AudioClip Package")]
public class AudioClipPackage : ScriptableObject
{
    public string Folder;
    [SerializeField] private AudioClip[] _clips;

    public AudioClip[] Clips => GetClips();

    private AudioClip[] GetClips()
    {
        // && binds before ||, so a null array always loads, and an empty one loads only when
        // Folder is not null.
        if (_clips == null || _clips.Length == 0 && Folder != null)
        {
            _clips = Resources.LoadAll<AudioClip>($"Audio/SoundEffects/{Folder}");
            Debug.Log($"Loaded {_clips.Length} clips from folder {Folder} - {string.Join(", ", _clips.Select(
            c => c.name))}");
        }
        
        return _clips;
    }
}
