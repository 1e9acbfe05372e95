/*
 * Waits each frame until every flag in RequiredFlags is set on the game controller, then sets all
 * Targets active or inactive according to TargetState, once.
 */
using UnityEngine;

public class SetObjectActiveStateOnGameStateChange : MonoBehaviour
{
    public GameStateFlags[] RequiredFlags;
    public Transform[] Targets;

    public bool TargetState;

    private bool _set = false;

    void Update()
    {
        if (!_set)
        {
            foreach (var flag in RequiredFlags)
            {
                if (!GameController.Instance.IsGameFlagSet(flag))
                {
                    return;
                }
            }

            // Latching here means later flag changes are ignored.
            _set = true;
            foreach (var target in Targets)
            {
                target.gameObject.SetActive(TargetState);
            }
        }

    }
}
