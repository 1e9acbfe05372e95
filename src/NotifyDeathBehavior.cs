/*
 * Death listener: NotifySubjectDeath must be implemented, and EarlyNotify does nothing by default.
 */
using UnityEngine;

public abstract class NotifyDeathBehavior : MonoBehaviour
{
    public abstract void NotifySubjectDeath();

    public virtual void EarlyNotify()
    {
    }
}
