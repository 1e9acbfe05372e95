// The host: does the Unity engine's part of starting the game, feeding keys and showing what it shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the level (or, with --scene systems, the
/// systems-test scene), feeds the keys of the input script, runs frames, and prints the Debug.Log and
/// sound lines as they happen and a status line, the stand-in for the screen, once a game second.
///
/// Usage: dotnet run --project example -- [--scene systems] SCRIPT
/// SCRIPT has one event a line, "TIME KEY down|up" or "TIME end", TIME in seconds of game time.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1 && !(args.Length == 3 && args[0] == "--scene" && args[1] == "systems"))
        {
            Console.Error.WriteLine("usage: Example [--scene systems] SCRIPT");
            return 2;
        }

        var events = new Queue<string[]>(File.ReadAllLines(args.Last())
            .Select(line => line.Trim())
            .Where(line => line.Length > 0 && !line.StartsWith("#"))
            .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .OrderBy(e => Seconds(e[0])));
        var level = args.Length == 3 ? Level.BuildSystemsTest() : Level.Build();
        Engine.Play();

        var nextStatus = 1f;
        while (!Engine.QuitRequested && events.Count > 0)
        {
            while (events.Count > 0 && Seconds(events.Peek()[0]) <= Time.time)
            {
                var e = events.Dequeue();
                if (e[1] == "end")
                {
                    events.Clear();
                }
                else if (e[2] == "down")
                {
                    Input.Press(Enum.Parse<KeyCode>(e[1]));
                }
                else
                {
                    Input.Release(Enum.Parse<KeyCode>(e[1]));
                }
            }

            Engine.Step();
            if (Time.time >= nextStatus)
            {
                Engine.Print(Status(level));
                nextStatus += 1;
            }
        }

        Engine.Print(Engine.QuitRequested ? "quit" : "end of input");
        return 0;
    }

    private static float Seconds(string time) => float.Parse(time, CultureInfo.InvariantCulture);

    private static string Status(Level level)
    {
        var player = level.Game.Player;
        var flags = Enum.GetValues<GameStateFlags>().Where(level.Game.IsGameFlagSet);
        var status = $"screen: player {player.transform.position} facing {player.GetComponent<WalkingActor>().Facing} health {player.Health}"
            + $"{(player.HealthVisible ? " shown" : "")} weapon {player.GetComponent<CombatActor>().CurrentWeapon.Identifier}";
        if (level.Boss != null && level.Boss.gameObject.activeSelf)
        {
            status += $" | boss health {level.BossHealth.Health}";
        }

        var music = level.Music.isPlaying ? $"{level.Music.clip.name} {level.Music.volume:0.00}" : "none";
        return status + $" | flags {string.Join(",", flags)} | music {music} | time scale {Time.timeScale:0.00}"
            + $" | fade {level.ScreenFade.color.a:0.00} | camera {level.Camera.transform.position} | help \"{level.HelpText.text}\"";
    }
}
