/*
 * On early notice moves the player to the DeadPlayer layer; on death triggers the next respawn.
 */
using UnityEngine;

public class PlayerDeathGameReset : NotifyDeathBehavior
{
    public override void EarlyNotify()
    {
        GameController.Instance.Player.gameObject.layer = LayerMask.NameToLayer("DeadPlayer");
    }

    public override void NotifySubjectDeath()
    {
        GameController.Instance.RunNextRespawn();
    }
}
