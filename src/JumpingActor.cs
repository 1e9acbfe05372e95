/*
 * Handles ground detection and jumping through the Rigidbody2D. Every frame a thin box cast
 * downward for GroundedDistance sets the grounded state and the animator's jump flag. On the frame
 * it lands, it also plays land sounds and adds a small upward impulse. TryJump, when grounded and
 * not frozen, applies an upward impulse with a sideways part and plays the jump sounds.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class JumpingActor : MonoBehaviour
{
    public float JumpForce = 1.0f;
    public float GroundedDistance = 1.0f;
    public float JumpGroundingWidth = 0.5f;

    public LayerMask GroundedLayerMask;

    [SerializeField] private PlayableSoundPackage[] _jumpSounds;
    [SerializeField] private PlayableSoundPackage[] _landSounds;

    private bool _grounded;
    private AudioSource _sound;

    private Animator _animator;
    private Rigidbody2D _body;

    public bool IsJumping { get { return !_grounded; } }

    private bool _frozen;

    // Use this for initialization
    void Start()
    {
        _animator = GetComponent<Animator>();
        _body = GetComponent<Rigidbody2D>();
        _sound = GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
        // The box is JumpGroundingWidth wide and 0.01 tall, so ground under either side of the
        // actor counts, not only under its center.
        var hit = Physics2D.BoxCast(transform.position, new Vector2(JumpGroundingWidth, 0.01f), 0.0f, Vector2.down, GroundedDistance, GroundedLayerMask);
        if (hit)
        {
            if (!_grounded)
            {
                PlayAll(_landSounds);
                // The landing impulse is one twelfth of JumpForce: with JumpForce 12 the landing
                // adds an upward impulse of 1.
                AddJumpForce(0f, JumpForce / 12f);
            }
            _grounded = true;
            
            _animator.SetBool("jump", false);
        }
        else
        {
            _animator.SetBool("jump", true);
            _grounded = false;
        }
    }

    public void TryJump(HorizontalDirection direction)
    {
        if (_frozen)
        {
            return;
        }

        if (_grounded)
        {
            // The side impulse is an eighth of JumpForce times the direction's multiplier: with
            // JumpForce 8 it is 1 times that multiplier.
            float newSideVelocity = JumpForce / 8f * HorizontalDirectionExtensions.GetMultiplier(direction);
            _animator.SetBool("jump", true);

            AddJumpForce(newSideVelocity, JumpForce);
            PlayAll(_jumpSounds);
        }
    }

    private void PlayAll(PlayableSoundPackage[] packages)
    {
        foreach (var package in packages)
        {
            package.PlayNext();
        }
    }

    private void AddJumpForce(float horizontal, float vertical)
    {
        // Applied at a point GroundedDistance below the pivot.
        _body.AddForceAtPosition(new Vector2(horizontal, vertical), transform.position - new Vector3(0, GroundedDistance), ForceMode2D.Impulse);
    }

    private void OnDrawGizmos()
    {
        
    }

    public void Freeze()
    {
        _frozen = true;
    }

    public void ReleaseFreeze()
    {
        _frozen = false;
    }
}
