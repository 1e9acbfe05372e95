/*
 * Components that PlayerFacingBehaviorToggle switches on and off as a group.
 */
using UnityEngine;

public abstract class ToggledBehavior : MonoBehaviour
{
    public abstract void ToggleOn();
    public abstract void ToggleOff();
}
