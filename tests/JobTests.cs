/*
 * Each test starts the built level, sometimes with game flags already set. It drives the level by
 * pressing keys and stepping the shared clock, then checks the result through the level's objects,
 * the game controller, the animators and the sounds counted in the log. Most tests first run 5.1
 * seconds, just past the five seconds after which, as J1 and J12 show, input starts to count. Time
 * spent by World's Run, Hold, Tap, WalkTo and RunUntil adds up through each test, so later waits
 * are measured from wherever the earlier steps left the clock.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// One test a job, J1 to J17, through the level that example/ builds.
/// </summary>
public class JobTests
{
    [Fact]
    public void J1_StartFadesInPlaysMusicSpawnsThePlayerAndGivesControlAfterFiveSeconds()
    {
        // The MonkLaughed flag passed in here is checked below to be set on the game controller.
        var level = Start(GameStateFlags.MonkLaughed);
        // Holding right during the first second must not move the player: the x check below still
        // finds it at the spawn point.
        Hold(KeyCode.RightArrow, 1);

        Assert.Same(level.Game, GameController.Instance);
        Assert.True(level.Game.IsGameFlagSet(GameStateFlags.MonkLaughed));
        // About 1.05 s in, the fade is still mostly opaque; about 5.05 s in, after Run(4), it is
        // fully clear.
        Assert.InRange(level.ScreenFade.color.a, 0.7f, 0.9f);
        Assert.True(level.Music.isPlaying);
        Assert.Equal("main-theme", level.Music.clip.name);
        Assert.Equal(level.SpawnPoint.position.x, CurrentPlayer.transform.position.x);

        Run(4);
        Assert.Equal(0, level.ScreenFade.color.a);
        Hold(KeyCode.RightArrow, 1);
        // Once control is given, one second of walking right ends between x 2 and 4.
        Assert.InRange(CurrentPlayer.transform.position.x, 2, 4);
        Run(1);
        // One second later the camera's x matches the player's to one decimal place.
        Assert.Equal(CurrentPlayer.transform.position.x, level.Camera.transform.position.x, 1);
    }

    [Fact]
    public void J2_ArrowsWalkWithFacingAnimationAndFootstepsAndReleaseStops()
    {
        Start();
        // The 5.1 s run moves past the start lock, so the arrow keys are obeyed from here on.
        Run(5.1f);
        Input.Press(KeyCode.RightArrow);
        Run(1);
        // One second of walking right leaves the player facing right, with the walk bool on, a
        // positive x scale and at least two footstep sounds.
        var walking = CurrentPlayer.GetComponent<WalkingActor>();
        Assert.Equal(HorizontalDirection.Right, walking.Facing);
        Assert.True(CurrentPlayer.GetComponent<Animator>().GetBool("walk"));
        Assert.True(CurrentPlayer.transform.localScale.x > 0);
        Assert.True(Played("step") >= 2);

        Input.Release(KeyCode.RightArrow);
        Run(1);
        // The second after release is left to settle; the x must then hold, to one decimal place,
        // over the next second.
        var stopped = CurrentPlayer.transform.position.x;
        Run(1);
        Assert.Equal(stopped, CurrentPlayer.transform.position.x, 1);
        Assert.False(CurrentPlayer.GetComponent<Animator>().GetBool("walk"));

        // A tap left turns the player: both the facing and the sign of the x scale flip.
        Tap(KeyCode.LeftArrow);
        Assert.Equal(HorizontalDirection.Left, walking.Facing);
        Assert.True(CurrentPlayer.transform.localScale.x < 0);
    }

    [Fact]
    public void J3_SpaceJumpsFromTheGroundOnlyWithJumpAndLandSounds()
    {
        Start();
        Run(5.1f);
        // The tap plus 0.1 s comes to about 0.25 s after the press, when the player must be above
        // y 1.
        Tap(KeyCode.Space);
        Run(0.1f);
        Assert.True(CurrentPlayer.transform.position.y > 1);
        // A second space press in mid-air adds no jump sound, so jumping starts only from the
        // ground.
        Tap(KeyCode.Space);
        Assert.Equal(1, Played("jump"));

        // The landing count is taken before the fall, so earlier landings are not counted. After
        // 1.5 s the player is back at y 0.6 to two decimal places, with exactly one more landing
        // sound.
        var landings = Played("land");
        Run(1.5f);
        Assert.Equal(0.6f, CurrentPlayer.transform.position.y, 2);
        Assert.Equal(landings + 1, Played("land"));
    }

    [Fact]
    public void J4_UpNearTheMonkOpensTheBubblePlaysHisVoiceThenClosesIt()
    {
        Start();
        Run(5.1f);
        var arrow = CurrentPlayer.GetComponentInChildren<InteractArrowController>();
        var bubble = CurrentPlayer.GetComponentInChildren<SpeechBubbleController>();
        // The arrow's animation is already past a tenth of its run before the player moves. The
        // same holds again after walking left 1.5 s to the monk, where the arrow is in its shown
        // state.
        Assert.True(arrow.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.1f);
        Hold(KeyCode.LeftArrow, 1.5f);
        Assert.True(InState(arrow, "arrow-shown"));
        Assert.True(arrow.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 0.1f);

        // Up starts the bubble opening. Half a second later it is talking, with one monk voice,
        // and two seconds after that it is closed while the arrow stays shown.
        Tap(KeyCode.UpArrow);
        Assert.True(InState(bubble, "speech-bubble-opening"));
        Run(0.5f);
        Assert.True(InState(bubble, "speech-bubble-talking"));
        Assert.Equal(1, Played("monk-voice"));
        Run(2);
        Assert.True(InState(bubble, "speech-bubble-closed"));
        Assert.True(InState(arrow, "arrow-shown"));
    }

    [Fact]
    public void J5_TheMonkLaughsBehindThePlayersBackUntilFaced()
    {
        var level = Start();
        Run(5.1f);
        // Walking left reaches the monk and tapping right turns the player's back to him. 2.5 s
        // later he laughs, with the laugh sound and the MonkLaughed flag.
        Hold(KeyCode.LeftArrow, 1.5f);
        Tap(KeyCode.RightArrow);
        Run(2.5f);
        var laugh = level.MonkLaugh.GetComponent<Animator>();
        Assert.True(laugh.GetBool("laugh"));
        Assert.True(Played("monk-laugh") >= 1);
        Assert.True(level.Game.IsGameFlagSet(GameStateFlags.MonkLaughed));

        // Turning to face him again clears the laugh bool and stops its audio.
        Tap(KeyCode.LeftArrow);
        Assert.False(laugh.GetBool("laugh"));
        Assert.False(level.MonkLaugh.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void J6_TheShrineOpensAndHandsTheCrystalToThePlayer()
    {
        var level = Start();
        Run(5.1f);
        // 1.6 s of walking right reaches the shrine, and using it fades the music to zero within
        // 3.5 s.
        Hold(KeyCode.RightArrow, 1.6f);
        Tap(KeyCode.UpArrow);
        Run(3.5f);
        Assert.Equal(0, level.Music.volume);

        // The crystal scene may take up to 35 s. Six seconds after the flag, the crystal hangs
        // under the player, invisible and unlit, the flame is off and the music is back at 0.8.
        RunUntil(() => level.Game.IsGameFlagSet(GameStateFlags.GotCrystal), 35);
        Run(6);
        Assert.Same(CurrentPlayer.transform, level.Crystal.parent);
        Assert.Equal(0, level.Crystal.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0, level.Crystal.GetComponent<Light>().intensity);
        Assert.False(level.Flame.activeSelf);
        Assert.Equal(0.8f, level.Music.volume);
        // Walking on keeps the crystal at the player's center x, to two decimal places.
        Hold(KeyCode.RightArrow, 1);
        Assert.Equal(CurrentPlayer.Center.x, level.Crystal.position.x, 2);
    }

    [Fact]
    public void J7_TheShrineGivesTheSwordWhichIsEquippedAndShownWithItsHelpText()
    {
        var level = Start();
        Run(5.1f);
        Hold(KeyCode.RightArrow, 1.6f);
        Tap(KeyCode.UpArrow);
        // The second use of the shrine comes three seconds after the crystal flag, and 22 s are
        // allowed for the sword scene.
        RunUntil(() => level.Game.IsGameFlagSet(GameStateFlags.GotCrystal), 35);
        Run(3);
        Tap(KeyCode.UpArrow);
        Run(22);

        Assert.True(level.Game.IsGameFlagSet(GameStateFlags.GotSword));
        Assert.Equal(WeaponIdentifiers.Sword, CurrentPlayer.GetComponent<CombatActor>().CurrentWeapon.Identifier);
        // Single also demands exactly one child renderer named SwordOnBack, and it must be fully
        // opaque.
        Assert.Equal(1, CurrentPlayer.GetComponentsInChildren<SpriteRenderer>().Single(r => r.name == "SwordOnBack").color.a);
        Assert.Equal(1, Played("got-sword"));
        Assert.Equal("Left ctrl to swing your sword", level.HelpText.text);
        // The help text must sit at a local x between -8 and 7.
        Assert.InRange(level.HelpText.transform.localPosition.x, -8, 7);

        // Both scenes are done: using the shrine again releases the player at once.
        var arrow = CurrentPlayer.GetComponentInChildren<InteractArrowController>();
        Tap(KeyCode.UpArrow);
        Assert.True(InState(arrow, "arrow-shown"));
    }

    [Fact]
    public void J8_LeftControlHitsTheNearestEnemyInFrontWhichLosesHealthAndIsKnockedBack()
    {
        var level = Start();
        Run(5.1f);
        // Reaching x 19.3 starts the boss scene. Waiting for the boss-fight music lets the intro
        // finish before the player walks in.
        WalkTo(19.3f);
        RunUntil(() => level.Music.clip.name == "boss-fight", 10);
        var boss = level.Boss.GetComponent<Rigidbody2D>();
        Input.Press(KeyCode.RightArrow);
        // Walking stops once the boss is less than 1.5 to the right of the player.
        RunUntil(() => boss.transform.position.x - CurrentPlayer.transform.position.x < 1.5f, 10);
        Input.Release(KeyCode.RightArrow);
        // Left control is held until the step on which the boss's health first drops under four;
        // it must then be exactly 3.
        Input.Press(KeyCode.LeftControl);
        RunUntil(() => level.BossHealth.Health < 4, 1);
        Input.Release(KeyCode.LeftControl);

        Assert.Equal(3, level.BossHealth.Health);
        // The hit pushes the boss right, away from the player, and plays one punch-hit sound.
        Assert.True(boss.velocity.x > 0);
        Assert.Equal(1, Played("punch-hit"));
        Run(0.1f);
        // A tenth of a second later heart 3 is marked destroyed but heart 2 is not, so hearts are
        // lost from the last index down.
        var hearts = level.BossHealth.GetComponentsInChildren<HealthHeart>();
        Assert.True(hearts[3].GetComponent<Animator>().GetBool("Destroyed"));
        Assert.False(hearts[2].GetComponent<Animator>().GetBool("Destroyed"));
    }

    [Fact]
    public void J9_TheBossZoneFreezesThePlayerPansTheCameraAndPlaysTheIntroStateByState()
    {
        var level = Start();
        Run(5.1f);
        WalkTo(19.3f);
        // Reaching the zone activates the boss and switches the music to boss-intro.
        Assert.True(level.Boss.gameObject.activeSelf);
        Assert.Equal("boss-intro", level.Music.clip.name);
        Run(1);
        var playerX = CurrentPlayer.transform.position.x;
        // During the intro, holding left does not move the player, and the camera has panned more
        // than 3 to its right.
        Hold(KeyCode.LeftArrow, 0.5f);
        Assert.Equal(playerX, CurrentPlayer.transform.position.x, 1);
        Assert.True(level.Camera.transform.position.x > playerX + 3);

        // The boss reaches roar within 3 s and shows its health bar, is still roaring a second
        // later, and reaches stomp within one more second. The intro music keeps playing at 0.8
        // until the boss-fight track starts.
        RunUntil(() => InState(level.Boss, "boss-roar"), 3);
        Assert.True(level.BossHealth.IsVisible);
        Run(1);
        Assert.True(InState(level.Boss, "boss-roar"));
        RunUntil(() => InState(level.Boss, "boss-stomp"), 1);
        Run(0.9f);
        Assert.Equal("boss-intro", level.Music.clip.name);
        Assert.Equal(0.8f, level.Music.volume);
        RunUntil(() => level.Music.clip.name == "boss-fight", 1);

        // Once the fight starts, the boss moves left and the player can walk left again, past
        // playerX - 0.5.
        var bossX = level.Boss.transform.position.x;
        Run(1);
        Assert.True(level.Boss.transform.position.x < bossX);
        Hold(KeyCode.LeftArrow, 0.5f);
        Assert.True(CurrentPlayer.transform.position.x < playerX - 0.5f);
    }

    [Fact]
    public void J10_TheBossKillsThePlayerWhoRespawnsWithTheSwordAndTheDeathsAreCounted()
    {
        // The test starts with the sword and dies four times; dead keeps each old player so the
        // respawned one can be told apart.
        var level = Start(GameStateFlags.GotSword);
        Run(5.1f);
        var flags = new[] { GameStateFlags.FirstDeath, GameStateFlags.SecondDeath, GameStateFlags.ThirdDeath, GameStateFlags.FourthDeath };
        for (var death = 0; death < 4; death++)
        {
            var dead = CurrentPlayer;
            WalkTo(19.3f);
            // Death shows as the old player moving to the DeadPlayer layer, within 30 s. The music
            // then stops and the body plays die.
            RunUntil(() => dead.gameObject.layer == LayerMask.NameToLayer("DeadPlayer"), 30);
            Assert.False(level.Music.isPlaying);
            Assert.True(InState(dead, "die"));
            var bossX = level.Boss.transform.position.x;
            Run(2);
            // Two seconds on, the boss has moved right.
            Assert.True(level.Boss.transform.position.x > bossX);
            // The first death plays one death sound, and each later death adds a sigh. In the loop
            // with death 2, for example, two sighs have played.
            Assert.Equal(death == 0 ? 1 : death, Played(death == 0 ? "death" : "sigh"));

            // A new player appears within 15 s while the screen is fully faded and the boss is
            // inactive. It stands at the spawn point, and the old body shows dead.
            RunUntil(() => CurrentPlayer != dead, 15);
            Assert.Equal(1, level.ScreenFade.color.a, 1);
            Assert.False(level.Boss.gameObject.activeSelf);
            Assert.Equal(level.SpawnPoint.position.x, CurrentPlayer.transform.position.x);
            Assert.True(InState(dead, "dead"));
            Run(5.1f);
            Assert.Equal(WeaponIdentifiers.Sword, CurrentPlayer.GetComponent<CombatActor>().CurrentWeapon.Identifier);
            // Exactly the first death+1 death flags are set, in order; after the second loop, for
            // example, FirstDeath and SecondDeath. Candles light on the first two deaths only, so
            // their count stops at 2.
            Assert.Equal(flags.Take(death + 1), flags.Where(level.Game.IsGameFlagSet));
            Assert.Equal(System.Math.Min(death + 1, 2), Played("candle-light"));
        }
    }

    [Fact]
    public void J11_TheBossFallsAndTheCreditsRollThenJumpQuits()
    {
        var level = Start(GameStateFlags.GotSword);
        Run(5.1f);
        WalkTo(19.3f);
        RunUntil(() => level.Music.clip.name == "boss-fight", 10);
        // Each round walks to within 2 of the boss, taps left control and waits half a second,
        // until the boss's health is zero.
        while (level.BossHealth.Health > 0)
        {
            Input.Press(KeyCode.RightArrow);
            RunUntil(() => level.Boss.transform.position.x - CurrentPlayer.transform.position.x < 2, 10);
            Input.Release(KeyCode.RightArrow);
            Tap(KeyCode.LeftControl);
            Run(0.5f);
        }

        // The music stops at once. A second later the boss is below y 1.5 and the player cannot
        // move.
        Assert.False(level.Music.isPlaying);
        Run(1);
        Assert.True(level.Boss.transform.position.y < 1.5f);
        var playerX = CurrentPlayer.transform.position.x;
        Hold(KeyCode.LeftArrow, 0.5f);
        Assert.Equal(playerX, CurrentPlayer.transform.position.x, 1);

        // The credits theme starts within 10 s with the credit sequence active. Once the log shows
        // the exit prompt, the camera is at y 16, the credits sprite is opaque and the shrine is
        // in shrine-dead.
        RunUntil(() => level.Music.isPlaying, 10);
        Assert.Equal("credits-theme", level.Music.clip.name);
        Assert.True(level.CreditSequence.gameObject.activeSelf);
        RunUntil(() => Log.ToString().Contains("Any key to exit"), 20);
        Assert.Equal(16, level.Camera.transform.position.y);
        Assert.Equal(1, level.CreditSequence.GetComponentInChildren<SpriteRenderer>().color.a);
        Assert.True(InState(level.Shrine, "shrine-dead"));
        // No quit is requested until space is tapped at the prompt.
        Assert.False(Engine.QuitRequested);
        Tap(KeyCode.Space);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void J12_EscapeQuitsOnceInputAnswers()
    {
        Start();
        // Escape in the first second is ignored; about 5.15 s in, it requests quit.
        Tap(KeyCode.Escape);
        Assert.False(Engine.QuitRequested);
        Run(5);
        Tap(KeyCode.Escape);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void J13_TheZonesFadeTheMusicOutAndEaseTheTimeScale()
    {
        var level = Start();
        Run(5.1f);
        // Passing x 15 fades the music to zero within 3.5 s.
        WalkTo(15);
        Run(3.5f);
        Assert.Equal(0, level.Music.volume);

        // Past x 17.5 the time scale eases down. After 0.3 s it is between 0.76 and 0.99 with a
        // fixed step of 0.015, and a second later it is 0.75 with a fixed step of 0.02.
        WalkTo(17.5f);
        Run(0.3f);
        Assert.InRange(Time.timeScale, 0.76f, 0.99f);
        Assert.Equal(0.015f, Time.fixedDeltaTime, 4);
        Run(1);
        Assert.Equal(0.75f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }

    [Fact]
    public void J14_ObjectsAreShownOrHiddenOnceTheirFlagsAreSet()
    {
        var level = Start(GameStateFlags.FirstDeath, GameStateFlags.MonkLaughed);
        Run(0.1f);
        Assert.True(level.Candles[0].activeSelf);
        Assert.False(level.Candles[1].activeSelf);
        Assert.False(level.MonkHalo.activeSelf);

        level.Game.SetGameFlag(GameStateFlags.SecondDeath);
        Run(0.1f);
        Assert.True(level.Candles[1].activeSelf);
    }

    [Fact]
    public void J15_TheCameraEasesTheSkyFollowsTheCrystalPulsesAndThePropBoolIsSet()
    {
        var level = Start();
        Run(5.1f);
        // The sky's x offset from the camera is taken before walking, and it must be the same
        // afterwards to two decimal places.
        var skyOffset = level.Sky.position.x - level.Camera.transform.position.x;
        Input.Press(KeyCode.RightArrow);
        Run(1);
        // While the player walks, the camera trails it by 0.05 to 1. A second after stopping it
        // has caught up, to one decimal place.
        Assert.InRange(CurrentPlayer.transform.position.x - level.Camera.transform.position.x, 0.05f, 1);
        Input.Release(KeyCode.RightArrow);
        Run(1);
        Assert.Equal(CurrentPlayer.transform.position.x, level.Camera.transform.position.x, 1);
        Assert.Equal(skyOffset, level.Sky.position.x - level.Camera.transform.position.x, 2);
        Assert.True(level.Banner.GetBool("wave"));

        // Activating the crystal starts its light pulsing: the intensity rises above 2.9 and falls
        // back under 1.1, each within 1.5 s.
        level.Crystal.gameObject.SetActive(true);
        var light = level.Crystal.GetComponent<Light>();
        RunUntil(() => light.intensity > 2.9f, 1.5f);
        RunUntil(() => light.intensity < 1.1f, 1.5f);
    }

    [Fact]
    public void J16_OneHeartPerPointShownHiddenAndDamageFlashesRed()
    {
        // The systems-test level starts with one heart per point of max health, all marked
        // destroyed while the bar is hidden.
        var level = StartSystemsTest();
        Run(0.1f);
        var hearts = level.PlayerHealth.GetComponentsInChildren<HealthHeart>().Select(h => h.GetComponent<Animator>()).ToArray();
        Assert.Equal(level.PlayerHealth.MaxHealth, hearts.Length);
        Assert.All(hearts, h => Assert.True(h.GetBool("Destroyed")));

        // Space shows the bar, which clears every Destroyed bool.
        Tap(KeyCode.Space);
        Assert.All(hearts, h => Assert.False(h.GetBool("Destroyed")));
        // Down deals damage: 0.1 s later the sprite's green is under 0.5. 0.3 s after release the
        // sprite is white again, heart 2 is destroyed and heart 1 is kept.
        Input.Press(KeyCode.DownArrow);
        Run(0.1f);
        Assert.True(CurrentPlayer.GetComponent<SpriteRenderer>().color.g < 0.5f);
        Input.Release(KeyCode.DownArrow);
        Run(0.3f);
        Assert.Equal(Color.white, CurrentPlayer.GetComponent<SpriteRenderer>().color);
        Assert.True(hearts[2].GetBool("Destroyed"));
        Assert.False(hearts[1].GetBool("Destroyed"));

        // Space again hides the bar and marks every heart destroyed.
        Tap(KeyCode.Space);
        Assert.All(hearts, h => Assert.True(h.GetBool("Destroyed")));
    }

    [Fact]
    public void J17_TheSystemsTestKeysEquipHealDamageToggleAndAttack()
    {
        StartSystemsTest();
        Run(0.1f);
        var combat = CurrentPlayer.GetComponent<CombatActor>();
        // Left equips the sword and right the punch. Down and up move health from 3 to 2 and back,
        // and space turns the health bar on, then off.
        Tap(KeyCode.LeftArrow);
        Assert.Equal(WeaponIdentifiers.Sword, combat.CurrentWeapon.Identifier);
        Tap(KeyCode.RightArrow);
        Assert.Equal(WeaponIdentifiers.Punch, combat.CurrentWeapon.Identifier);
        Tap(KeyCode.DownArrow);
        Assert.Equal(2, CurrentPlayer.Health);
        Tap(KeyCode.UpArrow);
        Assert.Equal(3, CurrentPlayer.Health);
        Tap(KeyCode.Space);
        Assert.True(CurrentPlayer.HealthVisible);
        Tap(KeyCode.Space);
        Assert.False(CurrentPlayer.HealthVisible);
        // Left control then attacks with the punch, the weapon equipped last, entering the punch
        // state with one swing sound.
        Tap(KeyCode.LeftControl);
        Assert.True(InState(CurrentPlayer, "punch"));
        Assert.Equal(1, Played("swing"));
    }
}
