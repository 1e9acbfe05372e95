/*
 * Ties the player's walking, jumping and combat components to a health controller handed in
 * through Initialize. Initialize must run before Start, because Start passes that controller on to
 * combat. Each frame Update refreshes Center, advances a two-part damage flash and places the
 * sword carried on the back. EquipSword called before Start is stored in a flag and replayed once
 * components are found.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    private CombatActor _combat;

    private HealthController _health;

    private WalkingActor _walking;

    private SpriteRenderer _sprite;

    [SerializeField]
    private Transform _swordOnBack;

    /// <summary>
    /// Each half of the hit flash takes 0.1 s: white to red, then red back to white.
    /// </summary>
    private float _healthFlashDuration = 0.1f;

    private TimeLerp<Color> _healthFlash;

    private TimeLerp<Color> _resetHealthFlash;

    private JumpingActor _jump;

    [SerializeField]
    private Transform _receivedObjectPosition;

    /// <summary>
    /// True when EquipSword ran before Start had fetched the combat component.
    /// </summary>
    private bool _spawnEquipSword;

    [SerializeField]
    private AudioClipPackage _subsequentDeathSounds;

    public Vector3 Center { get; private set; }

    private SpriteRenderer _swordRenderer;

    private bool _gotSword;

    [SerializeField]
    private Transform _swordJumpingPosition;

    private Vector3 _swordOnBackOriginalLocalPosition;

    public bool HealthVisible
    {
        get
        {
            return _health.IsVisible;
        }
    }

    public int Health
    {
        get
        {
            return _health.Health;
        }
    }

    private void Start()
    {
        _walking = GetComponent<WalkingActor>();
        _sprite = GetComponent<SpriteRenderer>();
        _combat = GetComponent<CombatActor>();
        _jump = GetComponent<JumpingActor>();
        _swordRenderer = _swordOnBack.GetComponent<SpriteRenderer>();
        // Recorded so the back sword can drift back here after a jump.
        _swordOnBackOriginalLocalPosition = _swordOnBack.localPosition;
        _combat.Initialize(_health);
        // The back sword stays invisible until EquipSword sets _gotSword.
        HideSword();

        if (_spawnEquipSword)
        {
            EquipSword();
        }
    }
    public void Initialize(HealthController health)
    {
        _health = health;
    }

    private void Update()
    {
        // Recomputed every frame from the sprite bounds; the shrine scene flies the crystal toward
        // it.
        Center = _sprite.bounds.center;

        if (_healthFlash != null)
        {
            UpdateHealthFlash();
        }

        if (_resetHealthFlash != null) 
        {
            UpdateResetFlash();
        }

        if (_gotSword)
        {
            // The back sword is hidden while the current weapon attacks, so only one sword shows.
            if (_combat.CurrentWeapon.IsAttacking())
            {
                HideSword();
            }
            else
            {
                ShowSword();
            }

            if (_jump.IsJumping)
            {
                // Each jumping frame covers half the gap to the jump pose; returning covers 2% of
                // it per frame, so a gap of 1 shrinks to 0.98 after one frame.
                _swordOnBack.localPosition = Vector3.Lerp(_swordOnBack.localPosition, _swordJumpingPosition.localPosition, 0.5f);
            }
            else
            {
                _swordOnBack.localPosition = Vector3.Lerp(_swordOnBack.localPosition, _swordOnBackOriginalLocalPosition, 0.02f);
            }
        }
    }

    private void HideSword()
    {
        // Hidden by turning the tint to transparent black, not by deactivating.
        _swordRenderer.color = new Color(0f, 0f, 0f, 0f);
    }

    private void ShowSword()
    {
        _swordRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    private void UpdateHealthFlash()
    {
        _healthFlash.Update(Time.deltaTime);
        _sprite.color = _healthFlash.GetTransformedValue();

        // IsComplete also zeroes the timer; the flash is dropped right away, so that has no
        // further effect.
        if (_healthFlash.IsComplete())
        {
            _healthFlash = null;
            // The return fade starts from whatever colour the sprite holds now, normally full red.
            _resetHealthFlash = new TimeLerp<Color>(_sprite.color, Color.white, _healthFlashDuration, Color.Lerp);
        }
    }

    private void UpdateResetFlash()
    {
        _resetHealthFlash.Update(Time.deltaTime);
        _sprite.color = _resetHealthFlash.GetTransformedValue();

        if (_resetHealthFlash.IsComplete())
        {
            _resetHealthFlash = null;
            // Snaps to exact white at the end.
            _sprite.color = Color.white;
        }
    }

    public RelativeFacing GetFacing(Transform target)
    {
        // Toward when facing left with the target further left, or facing right with it further
        // right; equal x or any other facing gives Away.
        bool isTowardPlayer =   _walking.Facing == HorizontalDirection.Left && target.position.x < transform.position.x
                                || _walking.Facing == HorizontalDirection.Right && target.position.x > transform.position.x;

        return isTowardPlayer ? RelativeFacing.Toward : RelativeFacing.Away;
    }

    public void ResetHealth()
    {
        _health.Reset();
    }

    public void Heal()
    {
        _health.Heal();
    }

    public void Damage()
    {
        _health.Damage();
        // Every hit restarts the flash from white, even if one is already running.
        _healthFlash = new TimeLerp<Color>(Color.white, Color.red, _healthFlashDuration, Color.Lerp);
    }

    public void HideHealth()
    {
        _health.HideHealth();
    }

    public void ShowHealth()
    {
        _health.ShowHealth();
    }

    public void EquipSword()
    {
        // A null combat means Start has not run yet; the request is kept and replayed there.
        if (_combat == null)
        {
            _spawnEquipSword = true;
            return;
        }

        _gotSword = true;
        _combat.TryEquipWeapon(WeaponIdentifiers.Sword);
    }

    public void EquipPunch()
    {
        _combat.TryEquipWeapon(WeaponIdentifiers.Punch);
    }

    public void Freeze()
    {
        // Freeze and ReleaseFreeze touch the same three components in the same order.
        _combat.Freeze();
        _jump.Freeze();
        _walking.Freeze();
    }

    public void ReleaseFreeze()
    {
        _combat.ReleaseFreeze();
        _jump.ReleaseFreeze();
        _walking.ReleaseFreeze();
    }

    public Vector3 GetReceivedObjectPosition()
    {
        return _receivedObjectPosition.transform.position;
    }

    public void SetFacing(HorizontalDirection direction)
    {
        _walking.SetFacing(direction);
    }

    public void FinalFreeze()
    {
        Freeze();
        // Freezes everything as Freeze does, then also calls FinalFreeze on walking.
        _walking.FinalFreeze();
    }

    public void SetDiedOnce()
    {
        // From this call on, combat uses the subsequent-death sound package.
        _combat.SetDeathSounds(_subsequentDeathSounds);
    }
}
