/*
 * On the subject's death, stops the parent actor walking, disables its walking and combat
 * controllers and stops the music, then after one second walks it away from the player.
 */
using System.Collections;
using UnityEngine;

public class BossPlayerDeathBehavior : NotifyDeathBehavior
{
    public override void NotifySubjectDeath()
    {
        var walking = GetComponentInParent<WalkingActor>();
        walking.StopWalking();

        StartCoroutine(WalkAway(walking));

        GetComponentInParent<WalkingActorController>().enabled = false;
        GetComponentInParent<CombatActorController>().enabled = false;
        GameController.Instance.StopMusic();
    }

    private IEnumerator WalkAway(WalkingActor actor)
    {
        yield return new WaitForSeconds(1f);
        actor.StartWalking(HorizontalDirection.AwayFromPlayer);

    }
}
