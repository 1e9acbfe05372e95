/*
 * Checks single rules on small setups. Several tests build one actor in a fresh scene with Actor,
 * set private fields through Engine.Set, call Play and one Step, then drive the component while
 * stepping the clock. LerpTime and TimeGate are driven by hand with no engine. The health, music
 * and controller checks use the full level through World.Start. Sound counts and timestamps are
 * read back from the shared log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// The rules that the jobs rest on, each case through the game's own classes.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Starts a fresh scene and points the engine output at a new log, because tests using this
    /// helper skip World.Start, which would set it. Played reads this log.
    /// </summary>
    private static GameObject Actor(RuntimeAnimatorController states)
    {
        Engine.NewScene();
        Log = new System.IO.StringWriter();
        Engine.Output = Log;
        var actor = new GameObject("actor");
        actor.AddComponent<AudioSource>();
        actor.AddComponent<Animator>().runtimeAnimatorController = states;
        return actor;
    }

    [Fact]
    public void AnimationSequenceWaitsForEachStateToEnd()
    {
        var actor = Actor(new RuntimeAnimatorController()
            .AddState("idle", null, 1)
            .AddState("roar", "Roar", 1, "idle")
            .AddState("stomp", "Stomp", 1, "idle"));
        var sequence = actor.AddComponent<AnimationSequence>();
        var states = new[] { ScriptableObject.CreateInstance<AnimationSequenceData>(), ScriptableObject.CreateInstance<AnimationSequenceData>() };
        (states[0].AnimationTrigger, states[0].AnimationName) = ("Roar", "roar");
        (states[1].AnimationTrigger, states[1].AnimationName) = ("Stomp", "stomp");
        Engine.Set(sequence, "_states", states);
        Engine.Play();
        Engine.Step();
        sequence.StartSequence();

        // Half a second in, roar is playing. Stomp follows within 0.6 s more, the sequence is not
        // yet complete then, and it completes within 1.1 s after that.
        Run(0.5f);
        Assert.True(InState(actor.transform, "roar"));
        RunUntil(() => InState(actor.transform, "stomp"), 0.6f);
        Assert.False(sequence.IsComplete());
        RunUntil(sequence.IsComplete, 1.1f);
    }

    [Fact]
    public void WeaponDamageLandsAtTheDamageTimeWithinTheAttackState()
    {
        var actor = Actor(new RuntimeAnimatorController().AddState("idle", null, 1).AddState("swing", "attack1", 1, "idle"));
        var weapon = new GameObject("weapon").AddComponent<CombatActorWeapon>();
        // The weapon is a child of the actor, whose animator holds the swing state that the
        // attack1 trigger enters.
        weapon.transform.SetParent(actor.transform);
        Engine.Set(weapon, "_attackAnimationName", "swing");
        Engine.Set(weapon, "_damageTime", 0.5f);
        Engine.Play();
        Engine.Step();

        weapon.BeginAttack();
        // IsDamageTime must first turn true while swing is between 0.5 and 0.55 of its run, just
        // after the 0.5 damage time.
        RunUntil(weapon.IsDamageTime, 1);
        var state = actor.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        Assert.True(state.IsName("swing"));
        Assert.InRange(state.normalizedTime, 0.5f, 0.55f);
    }

    [Fact]
    public void LerpTimeEndsAtOne()
    {
        var percents = new List<float>();
        // With 0.1 s in all and 0.03 s steps, the percent grows by 0.3 a step: 0, 0.3, 0.6, 0.9,
        // then 1 rather than 1.2. The loop drains the iterator with MoveNext, so no frames pass,
        // and values are rounded to two places to hide float noise.
        var lerp = CoroutineRunner.LerpTime(0.1f, percents.Add, 0.03f);
        while (lerp.MoveNext())
        {
        }

        Assert.Equal(new[] { 0f, 0.3f, 0.6f, 0.9f, 1f }, percents.ConvertAll(p => (float)Math.Round(p, 2)));
    }

    /// <summary>
    /// Switches a sound player over a one-clip package on and runs it for that long.
    /// </summary>
    private static void PlayLaughs(SoundPlayerMode mode, float delay, float seconds)
    {
        var actor = Actor(null);
        // The fixed seed makes the randomized delays the same on every run.
        UnityEngine.Random.InitState(7);
        var sounds = actor.AddComponent<RandomSoundPlayerToggledBehavior>();
        sounds.Sounds = ScriptableObject.CreateInstance<AudioClipPackage>();
        // The only clip is 441 samples at 44100 Hz, a hundredth of a second long.
        Engine.Set(sounds.Sounds, "_clips", new[] { AudioClip.Create("laugh", 441, 1, 44100, false) });
        sounds.DelayMode = mode;
        sounds.Delay = delay;
        Engine.Play();
        Engine.Step();

        sounds.ToggleOn();
        Run(seconds);
    }

    [Fact]
    public void AOneClipSoundPackageRepeatsItsClip()
    {
        // A fixed 0.1 s delay over 0.55 s gives five plays of the single clip.
        PlayLaughs(SoundPlayerMode.FixedRate, 0.1f, 0.55f);
        Assert.Equal(5, Played("laugh"));
    }

    [Fact]
    public void ARandomizedRateDrawsANewDelayForEachClip()
    {
        PlayLaughs(SoundPlayerMode.RandomizedRate, 0.5f, 5);
        // The regex takes each play's time from log lines shaped as [time] sound laugh. Gaps
        // rounded to two places must come in more than one size, which shows the delay is drawn
        // anew for each clip.
        var times = Regex.Matches(Log.ToString(), @"\[\s*([\d.]+)\] sound laugh").Select(m => double.Parse(m.Groups[1].Value)).ToArray();
        Assert.True(times.Zip(times.Skip(1), (a, b) => Math.Round(b - a, 2)).Distinct().Count() > 1);
    }

    [Fact]
    public void TimeGateDropsTheOvershootAndAZeroResetKeepsTheLimit()
    {
        var gate = new TimeGate(1);
        // 1.5 s on a limit of 1 is taken once, and the 0.5 overshoot is dropped: Elapsed is then
        // 0.
        gate.Update(1.5f);
        Assert.True(gate.TryTakeElapsed());
        Assert.False(gate.TryTakeElapsed());
        Assert.Equal(0, gate.Elapsed);

        // Reset with no argument keeps the limit of 1, so 0.9 s is not enough. Reset(0.5) sets a
        // new limit that exactly 0.5 s reaches.
        gate.Reset();
        gate.Update(0.9f);
        Assert.False(gate.IsElapsed);
        gate.Reset(0.5f);
        gate.Update(0.5f);
        Assert.True(gate.IsElapsed);
    }

    [Fact]
    public void HealthClampsAtZeroCapsAtMaxAndResetsToMax()
    {
        var level = Start();
        var health = level.PlayerHealth;
        // Five damage on three health stops at zero, five heals stop at three, and Reset after a
        // hit returns to three.
        health.Damage(5);
        Assert.Equal(0, health.Health);
        for (var i = 0; i < 5; i++)
        {
            health.Heal();
        }

        Assert.Equal(3, health.Health);
        health.Damage();
        health.Reset();
        Assert.Equal(3, health.Health);
    }

    [Fact]
    public void OnlyLeftAndRightHaveAMultiplier()
    {
        Assert.Equal(-1, HorizontalDirection.Left.GetMultiplier());
        Assert.Equal(0, HorizontalDirection.None.GetMultiplier());
        // TowardPlayer throws rather than giving zero.
        Assert.Throws<ArgumentOutOfRangeException>(() => HorizontalDirection.TowardPlayer.GetMultiplier());
    }

    [Fact]
    public void PlayingMusicStopsARunningFadeAndRestoresTheVolume()
    {
        var level = Start();
        Run(0.1f);
        // Music started one second into a two-second fade ends that fade: three seconds on,
        // boss-fight plays at 0.8, not zero.
        level.Game.FadeMusicOut(2);
        Run(1);
        level.Game.PlayMusic(MusicIdentifiers.Boss);
        Run(3);
        Assert.Equal(0.8f, level.Music.volume);
        Assert.Equal("boss-fight", level.Music.clip.name);
    }

    [Fact]
    public void ASecondGameControllerFailsAndTheFirstStays()
    {
        var level = Start();
        // The second controller's Start throws with that message in the log, and the first
        // controller stays the instance.
        new GameObject("second").AddComponent<GameController>();
        Run(0.1f);
        Assert.Same(level.Game, GameController.Instance);
        Assert.Contains("Exception in GameController.Start: Multiple game controllers", Log.ToString());
    }
}
