/*
 * Simple attack AI. A cooldown gate ticks every frame, and whenever it has elapsed and an enemy is
 * in range, it restarts the gate and asks the CombatActor to attack. A hit that kills is forwarded
 * to the configured death behavior.
 */
using UnityEngine;
using UnityEngine.PlayerLoop;

public class CombatActorController : MonoBehaviour
{
    [SerializeField] private float _attackCooldownTime;
    [SerializeField] private NotifyDeathBehavior _notifyDeathBehavior;

    private TimeGate _attackCooldown;

    private CombatActor _target;
	
	public void Start()
	{
	    _target = GetComponent<CombatActor>();
	    _attackCooldown = new TimeGate(_attackCooldownTime);
    }
	
	public void Update()
    {
        _attackCooldown.Update(Time.deltaTime);

        if (_attackCooldown.IsElapsed && _target.EnemyInRange())
        {
			Debug.Log("Tried to attack!");
            _attackCooldown.Reset(0f);

            _target.TryAttack(NotifyHitResult);
        }
    }

    private void NotifyHitResult(HitResult result)
    {
        if (result == HitResult.Death)
        {
            _notifyDeathBehavior?.NotifySubjectDeath();
        }
    }
}
