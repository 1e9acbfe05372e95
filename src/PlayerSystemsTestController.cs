/*
 * Test input mapping that drives player systems directly: equipping the sword or punch, healing,
 * taking damage, toggling the health display and attacking through the player's CombatActor. Start
 * replaces any inspector-assigned Player with the game controller's player.
 */
using UnityEngine;

public class PlayerSystemsTestController : InputTarget
{
    public Player Player;

    private void Start()
    {
        Player = GameController.Instance.Player;
    }

    private void Update()
    {
        
    }

    public override
    void LeftOn()
    {
        Player.EquipSword();
    }

    public override
    void LeftOff()
    {
    }

    public override
    void RightOn()
    {
        Player.EquipPunch();
    }

    public override
    void RightOff()
    {
    }

    public override
    void UpOn()
    {
        Player.Heal();
    }

    public override
    void UpOff()
    {
    }

    public override
    void DownOn()
    {
        Player.Damage();
    }

    public override
    void DownOff()
    {
    }

    public override
    void MovementActionOn()
    {
        // Toggles based on the player's own visibility flag, so repeated presses alternate show
        // and hide.
        if (Player.HealthVisible)
        {
            Player.HideHealth();
        } else
        {
            Player.ShowHealth();
        }
    }

    public override
    void MovementActionOff()
    {
    }

    public override
    void NextGameFlagRequested()
    {
    }

    public override
    void Fire1On()
    {
        Player.gameObject.GetComponent<CombatActor>().TryAttack();
    }

    public override
    void Fire1Off()
    {
    }
}
