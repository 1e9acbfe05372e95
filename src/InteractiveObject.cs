/*
 * Base class for things an actor can interact with. TryInteract checks that the object is active
 * and every required flag is set on the GameController. It then records the actor, tells it an
 * interaction is in progress and hands off to the subclass's StartInteraction. A second attempt
 * while one runs is only logged. The subclass later calls NotifyInteractionComplete, which tells
 * the recorded actor, clears the in-progress flag and forwards completion to any objects
 * registered through NotifyOtherObjectsWhenComplete.
 */
using UnityEngine;

public abstract class InteractiveObject : MonoBehaviour
{
    public GameStateFlags[] RequiredGameStateFlags;
    
    private bool _interactionInProgress;
    
    private InteractiveObject[] _notifyWhenComplete;
    private InteractingActor _interactingActor;

    protected abstract void StartInteraction(InteractingActor source);

    private void Start()
    {
        // Keeps the notify list non-null without wiping a list that a sequence has already
        // registered. A subclass's own Start hides this one, so the completion loop also guards
        // against null.
        _notifyWhenComplete ??= new InteractiveObject[0];
    }

    public bool CanInteract()
    {
        // activeSelf reads only this object's own flag, not whether a parent is inactive.
        if (!gameObject.activeSelf)
        {
            return false;
        }
        
        foreach (var f in RequiredGameStateFlags)
        {
            if (!GameController.Instance.IsGameFlagSet(f))
            {
                return false;
            }
        }

        return true;
    }

    public void NotifyOtherObjectsWhenComplete(InteractiveObject[] notify)
    {
        _notifyWhenComplete = notify;
    }
    
    public void TryInteract(InteractingActor source)
    {
        if (!CanInteract())
        {
            Debug.Log($"Can't interact - {name}");
            return;
        }
        
        if (!_interactionInProgress)
        {
            Debug.Log($"Interact started - {name}");
            
            _interactingActor = source;
            _interactionInProgress = true;
            
            source.NotifyInteractInProgress();
            StartInteraction(source);
        }
        else
        {
            Debug.Log($"Interact in progress still - {name}");
        }
    }

    protected virtual void NotifyInteractionComplete()
    {
        _interactingActor.NotifyInteractComplete();
        _interactionInProgress = false;
        
        Debug.Log($"Interact done! - {name} now {_interactionInProgress}");
        foreach (var i in _notifyWhenComplete ?? new InteractiveObject[0])
        {
            i.NotifyInteractionComplete();
        }
    }
}
