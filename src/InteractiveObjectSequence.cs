using System.Linq;
using UnityEngine;

// This whole component is a brutal hack to save time - when transitioning to the boss fight I only had 
// two animations the player was supposed to do in order - so I threw this in to handle telling the next interactive
// object in the list to interact once the original started
public class InteractiveObjectSequence: InteractiveObject
{
    [SerializeField] private InteractiveObject[] _sequence;

    // Unlike most components this one has to run in start so the Interact targets can know when they're complete and
    // notify the subsequent object in the Start function
    private new void Start()
    {
        // Every entry in the sequence reports back to this object, so this object's own
        // interaction completes whenever any entry completes.
        foreach (var i in _sequence)
        {
            InteractiveObject[] notifyChain = {this};
            i.NotifyOtherObjectsWhenComplete(notifyChain);
        }
    }

    protected override void StartInteraction(InteractingActor source)
    {
        // LastOrDefault means the last entry that can currently interact is the one started, not
        // the first. If none qualifies, the interaction completes at once.
        var nextItem = _sequence.LastOrDefault(i => i.CanInteract());
        if (nextItem != null)
        {
            Debug.Log($"Interacting with {nextItem.name}");
            nextItem.TryInteract(source);
        }
        else
        {
            NotifyInteractionComplete();
        }
    }
}
