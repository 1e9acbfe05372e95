/*
 * Finds and drives interactions with nearby InteractiveObject components. Every frame the child
 * arrow is hidden entirely while an interaction is in progress. Otherwise it is shown or hidden
 * depending on whether any interactive object is in range. TryInteractNearest asks the closest one
 * to interact. The two Notify methods toggle the in-progress state that suppresses the arrow.
 */
using System.Linq;
using UnityEngine;

public class InteractingActor : MonoBehaviour
{
    public float InteractRange;
    public LayerMask InteractLayerMask;

    private InteractArrowController _arrow;

    private bool _interactInProgress;

	// Use this for initialization
	void Start ()
	{
	    _arrow = GetComponentInChildren<InteractArrowController>();
	}

    public void TryInteractNearest()
    {
        Debug.Log("Lets interact");
        var interact = GetNearestInteractiveObject();
        
        if(interact != null)
        {
            Debug.Log($"Interact with {interact.name}");
            interact.TryInteract(this);
        }
        else
        {
            Debug.Log($"No interactible found");
        }
        
    }

	// Update is called once per frame
	void Update ()
	{
	    if (_interactInProgress)
	    {
	        _arrow?.gameObject.SetActive(false);
	        return;
	    }

        _arrow?.gameObject.SetActive(true);

	    if (GetNearestInteractiveObject() != null)
	    {
	        _arrow?.Show();
            return;
        }

        _arrow?.Hide();
	}

    private InteractiveObject GetNearestInteractiveObject()
    {
        // A circle of InteractRange is cast a tiny distance with the Player layer masked out. Hits
        // without an InteractiveObject are dropped and the rest are ordered by distance from this
        // actor, giving null when none remain.
        var collisions = Physics2D.CircleCastAll(transform.position, InteractRange, Vector2.zero, 0.02f, ~LayerMask.GetMask("Player"));
        return collisions.SelectMany(c =>
        {
            var interactive = c.transform.GetComponent<InteractiveObject>();
            if (interactive != null)
            {
                return new[] {interactive};
            }
            return new InteractiveObject[] {};
        })
        .OrderBy(i => Vector3.Distance(transform.position, i.transform.position))
        .FirstOrDefault();
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, InteractRange);
    }

    public void NotifyInteractInProgress()
    {
        _interactInProgress = true;
    }

    public void NotifyInteractComplete()
    {
        _interactInProgress = false;
    }


}
