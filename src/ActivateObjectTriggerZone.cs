/*
 * Hides every Target at Start and reactivates them all whenever any 2D collider enters this
 * trigger; nothing here hides them again.
 */
using UnityEngine;

public class ActivateObjectTriggerZone : MonoBehaviour
{
    public Transform[] Targets;

    void Start()
    {
        foreach (var target in Targets)
        {
            target.gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        foreach (var target in Targets)
        {
            target.gameObject.SetActive(true);
        }
    }
}
