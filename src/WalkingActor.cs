/*
 * Moves an actor horizontally with forces on its Rigidbody2D and flips its scale to match its
 * facing. StartWalking resolves the direction, flips the scale, gives a small impulse and stores a
 * walk force. FixedUpdate keeps applying that force while horizontal speed is within MaxWalkSpeed;
 * StopWalking clears it. Freeze blocks both walking calls until ReleaseFreeze, which FinalFreeze
 * disables for good, and LateUpdate caps falling speed.
 */
using UnityEngine;

public class WalkingActor : MonoBehaviour
{
    public HorizontalDirection Facing  { get; private set; }

    public RandomSoundPlayerToggledBehavior WalkingSounds;

    public float MaxWalkSpeed;
    public float WalkForce = 1.0f;
	private float _terminalFallVelocity = 8f;

	private Animator _animator;
    private Vector2 _walkForce;
    private Rigidbody2D _body;

    private bool _frozen;
    private bool _walking;

    private bool _walkingBeforeFrozen;

    private bool _finalFrozen;

    // Use this for initialization
    void Start()
    {
        _animator = GetComponent<Animator>();
        _body = GetComponent<Rigidbody2D>();
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        if (_frozen)
        {
            return;
        }

        if (CanApplyWalkForce())
        {
            _body.AddForce(_walkForce);
        }
    }

    private void LateUpdate()
    {
        if (_body.velocity.y < -_terminalFallVelocity)
        {
            _body.velocity = new Vector2(_body.velocity.x, -_terminalFallVelocity);
        }
    }

    private bool CanApplyWalkForce()
    {
        // Force is added only at or below MaxWalkSpeed: with a cap of 3, a body moving at 3.2 gets
        // no push until it slows down.
        return Mathf.Abs(_body.velocity.x) <= MaxWalkSpeed;
    }

    public void StartWalking(HorizontalDirection direction)
    {
        if (_frozen)
        {
            return;
        }

        _walking = true;

        if (direction == HorizontalDirection.TowardPlayer)
        {
            // TowardPlayer is resolved through the game controller before Facing is stored;
            // AwayFromPlayer is stored as is and resolved later in GetFacingVector.
            direction = GameController.Instance.DirectionTowardPlayer(this);
        }

        Facing = direction;
	    ApplyFacing();

        var facingVector = GetFacingVector();

        _animator.SetBool("walk", true);
        _walkForce = new Vector2(WalkForce * facingVector.x, 0);

        if (CanApplyWalkForce())
        {
            // An immediate impulse of one eighth of the walk force gets the body moving before
            // FixedUpdate takes over.
            _body.AddForce(_walkForce / 8f, ForceMode2D.Impulse);
        }

        WalkingSounds?.ToggleOn();
	}

	private void ApplyFacing()
    {

        var facingVector = GetFacingVector();

        // The flip keeps the magnitude of the x scale and takes its sign from the facing vector: a
        // magnitude of 2 with facing x of -1 gives -2.
        transform.localScale = new Vector3(
            Mathf.Abs(transform.localScale.x) * facingVector.x,
            transform.localScale.y,
            transform.localScale.z);
    }

    public void StopWalking()
    {
        if (_frozen)
        { 
            return; 
        }

        _walking = false;
        WalkingSounds?.ToggleOff();

        _animator.SetBool("walk", false);
        _walkForce = Vector2.zero;
    }

    public void Freeze()
    {
        // Walking state is captured and StopWalking called before _frozen is set, since
        // StopWalking does nothing once frozen.
        _walkingBeforeFrozen = _walking;
        StopWalking();

        _frozen = true;
    }

	public void FinalFreeze()
	{
		_finalFrozen = true;
	}

    public void ReleaseFreeze()
    {
        if (_finalFrozen)
        {
            return;
        }

        _frozen = false;
        if (_walkingBeforeFrozen)
        {
            _walkingBeforeFrozen = false;
        }
    }

    public Vector2 GetFacingVector()
    {
        if (Facing == HorizontalDirection.TowardPlayer)
        {
            Facing = GameController.Instance.DirectionTowardPlayer(this);
        }
        else if (Facing == HorizontalDirection.AwayFromPlayer)
        {
            Facing = GameController.Instance.DirectionTowardPlayer(this);
            // Inverts the toward-player side: Left becomes Right and any other result becomes
            // Left, and Facing keeps that fixed side afterwards.
            if (Facing == HorizontalDirection.Left)
            {
                Facing = HorizontalDirection.Right;
            }
            else
            {
                Facing = HorizontalDirection.Left;
            }
        }


        int multiplier = Facing.GetMultiplier();
        return Vector2.right * multiplier;
    }

    public void SetFacing(HorizontalDirection direction)
    {
        Facing = direction;
        ApplyFacing();
    }
}
