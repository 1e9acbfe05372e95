/*
 * Polls the game controller every frame until all RequiredFlags are set, then activates every
 * Target once.
 */
using UnityEngine;

public class ActivateObjectOnGameStateChange : MonoBehaviour
{
    public GameStateFlags[] RequiredFlags;
    public Transform[] Targets;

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

            // An empty RequiredFlags array passes at once, so Targets activate on the first frame;
            // the latch stops any further polling.
            _set = true;
            foreach (var target in Targets)
            {
                target.gameObject.SetActive(true);
            }
        }

    }
}
