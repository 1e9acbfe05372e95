/*
 * Each test begins with Start or StartSystemsTest, which builds a level, puts its starting flags
 * on the controller, points output at a fresh log, and plays it. Run, RunUntil, Hold, Tap and
 * WalkTo then step the shared clock while keys are held. Played and InState read results from that
 * log and from the animators. Log is static and shared by every test.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the level that example/ builds, pressing keys on the stand-in's input.
/// </summary>
public static class World
{
    public static StringWriter Log;

    public static Player CurrentPlayer => GameController.Instance.Player;

    public static Level Start(params GameStateFlags[] initialFlags) => Begin(Level.Build(), initialFlags);

    public static Level StartSystemsTest() => Begin(Level.BuildSystemsTest(), new GameStateFlags[0]);

    private static Level Begin(Level level, GameStateFlags[] initialFlags)
    {
        // The flags are set before Play.
        Engine.Set(level.Game, "_initialFlags", initialFlags);
        Log = new StringWriter();
        Engine.Output = Log;
        Engine.Play();
        return level;
    }

    public static void Run(float seconds)
    {
        // The last step may carry Time.time past end by up to one step. A requested quit ends the
        // run early.
        var end = Time.time + seconds;
        while (Time.time < end && !Engine.QuitRequested)
        {
            Engine.Step();
        }
    }

    public static void RunUntil(Func<bool> condition, float timeout)
    {
        var end = Time.time + timeout;
        // The condition is checked before each step, so one that is already true costs no time. If
        // it is still false at the timeout, the test fails.
        while (!condition())
        {
            Assert.True(Time.time < end, "timed out");
            Engine.Step();
        }
    }

    public static void Hold(KeyCode key, float seconds)
    {
        Input.Press(key);
        Run(seconds);
        Input.Release(key);
        // Each hold ends with 0.05 s after release, so a Tap takes about 0.15 s.
        Run(0.05f);
    }

    public static void Tap(KeyCode key) => Hold(key, 0.1f);

    /// <summary>
    /// Walks right until the player passes x.
    /// </summary>
    public static void WalkTo(float x)
    {
        Input.Press(KeyCode.RightArrow);
        // Holds right for up to 15 s before failing.
        RunUntil(() => CurrentPlayer.transform.position.x >= x, 15);
        Input.Release(KeyCode.RightArrow);
    }

    /// <summary>
    /// How many times a clip whose name starts so has been played.
    /// </summary>
    public static int Played(string clip) => Regex.Matches(Log.ToString(), $"sound {clip}").Count;

    public static bool InState(Component owner, string state)
    {
        // Only animator layer 0 is checked.
        return owner.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    }
}
