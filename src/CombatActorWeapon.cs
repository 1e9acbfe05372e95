/*
 * Tracks one weapon's attack timing from the parent Animator. BeginAttack clears state and fires
 * the attack trigger. Update waits until the animator's layer-0 state matches the attack animation
 * name and its normalized time reaches _damageTime, then flags the damage frame. CombatActor polls
 * IsDamageTime, resolves the hit and calls MarkAttackComplete to reset.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CombatActorWeapon : MonoBehaviour
{
	public WeaponIdentifiers Identifier;
	public string AttackAnimationTrigger = "attack1";

	public int Damage;
	public float Range;

	[SerializeField] private string _attackAnimationName = "attack1";
    [SerializeField] private float _damageTime;
    [SerializeField] private AudioClipPackage _hitSounds;

	private bool _attacking;
	/// <summary>
	/// Set once the attack state is seen, so the normalized-time test is not applied to the state
	/// that was playing before the trigger.
	/// </summary>
	private bool _enteredAttackAnimation;
	private bool _damageFrameReached;

    private AudioSource _audio;
	private Animator _animator;
	public float ImpactForce;

	private void Start()
    {
        _audio = GetComponent<AudioSource>();
		_animator = GetComponentInParent<Animator>();
    }

	public bool IsAttacking()
	{
		return _attacking;
	}

	private void ResetAttackState()
    {
		_attacking = false;
		_enteredAttackAnimation = false;
		_damageFrameReached = false;
	}

	public void BeginAttack()
	{
		ResetAttackState();

		_attacking = true;
		_animator.SetTrigger(AttackAnimationTrigger);
	}

	void Update()
	{
		if (_attacking)
		{
			var animatorState = GetAnimatorState();

			// The normalizedTime check below runs while the attack state plays, so damage lands at
			// _damageTime within it.
			if (animatorState.IsName(_attackAnimationName))
			{
				_enteredAttackAnimation = true;
			}

			// _damageTime is a fraction of the state's length: 0.5 flags damage halfway through
			// the attack's first play.
			if (_enteredAttackAnimation 
				&& animatorState.normalizedTime >= _damageTime)
			{
				_damageFrameReached = true;
				return;
			}
		}
	}
    
	private AnimatorStateInfo GetAnimatorState()
	{
		return _animator.GetCurrentAnimatorStateInfo(0);
	}

	public void NotifyImpact()
    {
        // Hit sounds are optional; without a package the impact is silent.
        var clip = _hitSounds?.Clips.Random();
        if (clip != null)
        {
            _audio.clip = clip;
            _audio.Play();
        }
    }

	public void MarkAttackComplete()
    {
        ResetAttackState();
    }

    public bool IsDamageTime()
	{
		return _damageFrameReached;
	}
}
