/*
 * Opens the child speech bubble and freezes walking, if present, for the length of a dialogue,
 * then closes it and unfreezes; it also reports whether the bubble is still opening.
 */
using UnityEngine;

public class DialogueCapableActor : MonoBehaviour
{
	private SpeechBubbleController _speech; 
	private WalkingActor _walk;

	void Start()
	{
		_speech = GetComponentInChildren<SpeechBubbleController>();
		_walk = GetComponent<WalkingActor>();
	}

	public void BeginDialogue()
	{
		_speech.Open();
        _walk?.Freeze();
    }

	public void EndDialogue()
    {
        _speech.Close();
        _walk?.ReleaseFreeze();
        
	}

	public bool DialogueBubbleOpenInProgress()
	{
        return _speech.IsOpening();
    }
}
