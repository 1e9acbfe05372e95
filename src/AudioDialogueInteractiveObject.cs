/*
 * Plays a random clip from Clips as spoken dialogue when an actor interacts. The interaction opens
 * the actor's speech bubble and freezes it. Update waits for a frame where the bubble reports it
 * is opening and no clip is playing, and starts one then. Once that clip ends, it reports the
 * interaction complete and closes the dialogue.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioDialogueInteractiveObject : InteractiveObject
{
    public AudioClipPackage Clips;

    private AudioSource _audio;
	private bool _playNext;

	private bool _started;

	private DialogueCapableActor _target;

	// Use this for initialization
	void Start ()
    {
		_audio = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	public void Update ()
	{
		if (_playNext
			&& !_audio.isPlaying)
		{
			// HACK
		    if (!_target.DialogueBubbleOpenInProgress())
		    {
		        return;
		    }

			_started = true;
			_playNext = false;
			var clip = Clips.Clips.Random();
			_audio.clip = clip;
			_audio.Play();
			return;
		}

		// Clearing _target afterwards makes this completion step run once per interaction.
		if (!_audio.isPlaying 
			&& _started 
			&& _target != null)
		{
			NotifyInteractionComplete();
            _target.EndDialogue();
			_target = null;
		}
	}

	protected override void StartInteraction(InteractingActor source)
	{
        var dialogue = source.GetComponent<DialogueCapableActor>();
		if (dialogue == null)
        {
            Debug.Log("Can't start interaction - source object not capable of dialogue");
            return;
        }

        _target = dialogue;
		_target.BeginDialogue();
        _playNext = true;
	}
}
