/*
 * A 2D collider entering this trigger starts a time-scale transition on GameController.
 */
using UnityEngine;

public class TimeScaleChangeZone : MonoBehaviour
{
    public float TargetScale;

    public float TimeToScale;

    private void OnTriggerEnter2D(Collider2D col)
    {
        GameController.Instance.TransitionTimeScale(TargetScale, TimeToScale);
    }
}
