/*
 * Handles an actor's attacking, taking damage and dying. TryAttack freezes walking and starts the
 * current weapon's attack. Update then waits for the weapon's damage frame, box-casts forward for
 * the nearest CombatActor on CanDamageLayer, and damages it. It then ends the attack, unfreezes
 * walking and reports the HitResult to the callback. Damage pushes the body and lowers the
 * HealthController passed to Initialize, which must be set first; at zero health it starts a timed
 * death sequence and freezes movement.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource), typeof(WalkingActor))]
public class CombatActor : MonoBehaviour
{
	[SerializeField] private float _attackTargetingHeight;

	public CombatActorWeapon CurrentWeapon;
	public LayerMask CanDamageLayer;

	[SerializeField] private AudioClipPackage _attackSounds;
	private AudioSource _audio;

    [SerializeField] private AudioClipPackage _deathSounds;

    [SerializeField] private NotifyDeathBehavior _notifyDeath;

    private WalkingActor _walking;
	private SpriteRenderer _sprite;
	private HealthController _health;
	private Animator _animator;

	/// <summary>
	/// Callback for the attack in progress; it is invoked once at the damage frame and then
	/// cleared.
	/// </summary>
	private Action<HitResult> _currentDamageCallback;

	private bool _frozen;
	private Rigidbody2D _body;

	[SerializeField] private float _deathSoundDelay;
    [SerializeField] private float _deathAnimationDelay;
    [SerializeField] private float _finalDeathDelay;

    private JumpingActor _jumping;
    /// <summary>
    /// Set by Die and never cleared here, so every later hit returns AlreadyDead.
    /// </summary>
    private bool _dead;

	void Start()
    {
		_sprite = GetComponent<SpriteRenderer>();
		_walking = GetComponent<WalkingActor>();
		_audio = GetComponent<AudioSource>();
		_animator = GetComponent<Animator>();
        _jumping = GetComponent<JumpingActor>();
        _body = GetComponent<Rigidbody2D>();
	}

    public void SetDeathSounds(AudioClipPackage sounds)
    {
        _deathSounds = sounds;
    }

	public void Initialize(HealthController healthController)
    {
        _health = healthController;
	}

	public HitResult Damage(int amount, Vector2 impactVector)
	{
		if (_dead)
		{
			return HitResult.AlreadyDead;
		}

		_body?.AddForce(impactVector, ForceMode2D.Impulse);

		_health.Damage(amount);
		_animator.SetTrigger("Damaged");

		// Only a health of exactly zero counts as death here.
		if (_health.Health == 0)
		{
			Die();
			return HitResult.Death;
		}

        return HitResult.Damage;
	}

	public void Die()
    {
		_dead = true;

        _notifyDeath?.EarlyNotify();

        _animator.SetTrigger("Die");
        StartCoroutine(RunDeathSequence());

        // Movement is frozen after the death coroutine starts; this actor's own Freeze also blocks
        // further attacks and hit resolution in Update.
        _walking?.Freeze();
        _jumping?.Freeze();
		Freeze();
	}

    public IEnumerator RunDeathSequence()
    {
        // Three timed stages: the death sound after _deathSoundDelay, the FinalDie trigger after a
        // further _deathAnimationDelay, then the death notification after _finalDeathDelay more.
        yield return new WaitForSeconds(_deathSoundDelay);
        _audio.Stop();
        _audio.clip = _deathSounds.Clips.Random();
        _audio.Play();
        yield return new WaitForSeconds(_deathAnimationDelay);
        _animator.SetTrigger("FinalDie");
        yield return new WaitForSeconds(_finalDeathDelay);
        _notifyDeath?.NotifySubjectDeath();
    }

	public void Freeze()
    {
        _frozen = true;
    }

    public void ReleaseFreeze()
    {
        _frozen = false;
    }

    public void TryAttack(Action<HitResult> damageCallback = null)
    {
		if (_frozen)
        {
			return;
        }

		if (CanAttack())
		{
            // Walking stays frozen until Update resolves the hit at the weapon's damage frame.
            _walking.Freeze();

            _currentDamageCallback = damageCallback;
			Attack();
		}
	}

	private bool CanAttack()
	{
		return !CurrentWeapon.IsAttacking();
	}

	private void Attack()
	{
		_audio.clip = _attackSounds.Clips.Random();
		_audio.Play();

        CurrentWeapon.BeginAttack();
	}

	public bool EnemyInRange()
    {
        return GetNearestDamageableObject() != null;
    }

	private HitResult TryDamageNearest()
	{
		var nearestDamageable = GetNearestDamageableObject();

        if (nearestDamageable != null)
        {
            CurrentWeapon.NotifyImpact();
            
            int multiplier = 1;
            // Knockback sign: a target at x=2 hit by an attacker at x=5 gets multiplier -1, so the
            // impulse is (-ImpactForce, ImpactForce), up and away to the left.
            if (nearestDamageable.transform.position.x < transform.position.x)
            {
                multiplier = -1;
            }

            return nearestDamageable.Damage(CurrentWeapon.Damage, new Vector2(multiplier * CurrentWeapon.ImpactForce, CurrentWeapon.ImpactForce));
        }

        return HitResult.Miss;
	}

	private void Update()
    {
        if (_frozen)
        {
            return;
        }

		// Runs once per attack, because MarkAttackComplete clears the weapon's attacking flag.
		if (CurrentWeapon.IsAttacking() 
			&& CurrentWeapon.IsDamageTime())
		{
			var hitResult = TryDamageNearest();
            CurrentWeapon.MarkAttackComplete();

			_walking.ReleaseFreeze();

			_currentDamageCallback?.Invoke(hitResult);
            _currentDamageCallback = null;
        }
	}

	/// <summary>
	/// Searches child weapons for the identifier; if none matches, the current weapon is kept.
	/// </summary>
	public void TryEquipWeapon(WeaponIdentifiers identifier)
    {
		var weapons = GetComponentsInChildren<CombatActorWeapon>();
		foreach (var weapon in weapons)
		{
			if (weapon.Identifier == identifier)
			{
				CurrentWeapon = weapon;
				return;
			}
		}
	}

	private CombatActor GetNearestDamageableObject()
	{
        var direction = _walking.GetFacingVector();
		// A thin box (0.02 wide, _attackTargetingHeight tall) is swept along the facing direction
		// for the weapon's range. Only the first hit counts, and the result is null if that
		// collider has no CombatActor.
		var collisions = Physics2D.BoxCast(transform.position, new Vector2(0.02f, _attackTargetingHeight), 0, direction, CurrentWeapon.Range, CanDamageLayer);
		Debug.DrawRay(transform.position, direction, Color.red);

		if (collisions)
		{
			return collisions.transform.GetComponent<CombatActor>();
		}

		return null;
	}

	private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

    }
}
