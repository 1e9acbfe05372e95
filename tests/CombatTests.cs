/*
 * Builds one fighter by hand in a fresh scene and checks what each hit returns. Two one-point hits
 * on two health give Damage and then Death, and the next step shows the die state. A third hit
 * gives AlreadyDead, with health held at zero. The assembly attribute turns off parallel test
 * runs, because every test drives the same static scene, clock and log.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CombatTests
{
    [Fact]
    public void DamageToZeroKillsOnceAndStartsTheDeathSequence()
    {
        Engine.NewScene();
        var fighter = new GameObject("fighter");
        var health = fighter.AddComponent<HealthController>();
        health.MaxHealth = 2;
        health.StartingHealth = 2;
        Engine.Set(health, "_heartPrefab", Engine.MakePrefab(new GameObject("heart")).AddComponent<HealthHeart>());
        fighter.AddComponent<Rigidbody2D>();
        fighter.AddComponent<Animator>().runtimeAnimatorController =
            new RuntimeAnimatorController().AddState("idle", null, 1).AddState("die", "Die", 1);
        var combat = fighter.AddComponent<CombatActor>();
        Engine.Set(combat, "_deathSounds", ScriptableObject.CreateInstance<AudioClipPackage>());
        Engine.Play();
        Engine.Step();
        // Initialize is called only after Play and a first Step, with the health controller the
        // fighter carries.
        combat.Initialize(health);

        Assert.Equal(HitResult.Damage, combat.Damage(1, Vector2.zero));
        Assert.Equal(HitResult.Death, combat.Damage(1, Vector2.zero));
        Engine.Step();

        Assert.True(fighter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("die"));
        Assert.Equal(HitResult.AlreadyDead, combat.Damage(1, Vector2.zero));
        Assert.Equal(0, health.Health);
    }
}
