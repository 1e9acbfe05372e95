/*
 * Turns input callbacks into actions on the actor components found on the same object: left and
 * right start or stop walking, up interacts with the nearest object, the movement action jumps and
 * Fire1 attacks. A missing component is skipped by the null-conditional calls. The remembered
 * movement direction is passed to jumps so a jump can carry sideways motion.
 */
using UnityEngine;

public class ActorInputTarget : InputTarget
{
	private CombatActor _combat;
	private WalkingActor _walk;
    private JumpingActor _jump;
    private InteractingActor _interact;

    /// <summary>
    /// Last pressed horizontal direction, reset to None when either left or right is released, even
    /// if the other one is still held.
    /// </summary>
    private HorizontalDirection _movementDirection;

    public void Start()
    {
		_combat = GetComponent<CombatActor>();
		_walk = GetComponent<WalkingActor>();
        _jump = GetComponent<JumpingActor>();
        _interact = GetComponent<InteractingActor>();

        _movementDirection = HorizontalDirection.None;
	}

    private void UpdateMovementDirection(HorizontalDirection facing)
    {
        _movementDirection = facing;
    }

    public override
    void LeftOn()
    {
        StartWalking(HorizontalDirection.Left);
    }

    public override
    void RightOn()
    {
        StartWalking(HorizontalDirection.Right);
    }

    public override
    void LeftOff()
    {
        WalkOff();
    }

    public override
    void RightOff()
    {
        WalkOff();
    }

    private void StartWalking(HorizontalDirection direction)
    {
        UpdateMovementDirection(direction);
        _walk?.StartWalking(direction);
	}

    private void WalkOff()
    {
        UpdateMovementDirection(HorizontalDirection.None);
        _walk?.StopWalking();
    }

    public override
    void UpOn()
    {
        _interact?.TryInteractNearest();
    }

    public override
    void MovementActionOn()
    {
        // Passes the remembered direction so the jump can add sideways velocity, or none after a
        // release.
        _jump?.TryJump(_movementDirection);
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
        _combat?.TryAttack();
	}

    public override
    void Fire1Off()
    {
    }

    public override
    void UpOff()
    {
    }

    public override
    void DownOn()
    {
    }

    public override
    void DownOff()
    {
    }
}
