using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This component serves as a way for objects to talk to each other by tracking game state using
// game state flags - it also runs all the sequences since that probably relates to the gamestate
// probably this would be better using some kind of event system or in some way more composite
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Start rather than Awake, so other objects must not read Instance before this Start
    /// runs.
    /// </summary>
    public static GameController Instance { get; private set; }
    
    [SerializeField] private GameStateFlags[] _initialFlags;

    // Music
    [SerializeField] private AudioClip _mainMusic;
    [SerializeField] private AudioClip _bossIntro;
    [SerializeField] private AudioClip _bossFight;
    [SerializeField] private AudioClip _credits;
    
    // Resources
    [SerializeField] private Transform _playerPrefab;

    [SerializeField] private BossController _boss;

    // HealthControllers
    [SerializeField] private HealthController _bossHealth;
    [SerializeField] private HealthController _playerHealth;
    
    // Candle Sound Effect
    [SerializeField] private Transform _candleLightSoundContainer;
    private AudioSource _candleLightSoundPlayer;
    

    // Help text and fade during firsttt few seconds
    public float DeathFadeDuration = 5f;
    public float FadeInDuration = 5f;
    public UnityEngine.UI.Image ScreenFade;
    
    [SerializeField] private Transform _playerSpawnPoint;
    [SerializeField] private HelpTextController _helpText;
    
    // Interactive targets connected to a sequence
    [SerializeField] private Transform _creditSequence;

    private CameraFollowBehavior _cameraFollow;
    private AudioSource _musicPlayer;
    
    // Dead simple and great use of a set - keeps track of which flags are set
    private HashSet<GameStateFlags> _gameStateFlags;
    
    // TimeGates for everything
    private TimeGate _currentFade;
    private Color _currentFadeColorTarget;
    private Color _currentFadeStartColor;
    private TimeGate _currentTimeScaleChange;
    private float _startingTimeScale;
    private float _targetTimeScale;
    private float _originalTimeScaleStep;
    
    // When the player hits escape to quit we change the input controller to the input target that quits when any button
    // is pressed
    [SerializeField] private ExitGameInputTarget _exitGameInputTarget;
    
    // Player Management stuff
    private int _spawnCount;
    private PlayerInput _playerInput;
    private Player _currentPlayer;

    public Player Player => _currentPlayer;

    private float _musicNormalVolume;
    private Coroutine _musicFade;

    /// <summary>
    /// This simple little function kicks off the initialization sequence and spawns the player prefab and
    /// starts the game up
    /// </summary>
    private void Start()
    {
        // A second controller throws, and the first stays registered.
        if (Instance != null)
        {
            throw new Exception("Multiple game controllers");
        }
        
        Instance = this;
        // Created in Start. Callers of SetGameFlag or IsGameFlagSet that run before this point
        // would hit null.
        _gameStateFlags = new HashSet<GameStateFlags>();
        
        _musicPlayer = GetComponent<AudioSource>();
        _cameraFollow = GetComponent<CameraFollowBehavior>();
        _playerInput = GetComponent<PlayerInput>();
        _musicNormalVolume = _musicPlayer.volume;
        _candleLightSoundPlayer = _candleLightSoundContainer.GetComponent<AudioSource>();

        // Initial flags go through SetGameFlag, so listing GotSword here also shows its help text.
        foreach (var flag in _initialFlags)
        {
            SetGameFlag(flag);
        }

        // _spawnCount is always 0 at this point, so the first spawn always happens at startup.
        if (_spawnCount == 0)
        {
            RunNextRespawn();
        }
    }

    /// <summary>
    /// Simple method for other objects to tell us a game flag has occurred that we wanna track, this feels like struct
    /// forward design but I didn't have time to really test out whether Event Driven makes more sense here
    /// </summary>
    public void SetGameFlag(GameStateFlags flag)
    {
        // Sets ignore duplicates, so setting a flag again does nothing, although GotSword re-shows
        // its help text.
        if (_gameStateFlags.Contains(flag))
        {
            // Only useful if doing stateful stuff
        }
        
        _gameStateFlags.Add(flag);
        
        if (flag == GameStateFlags.GotSword)
        {
            ShowHelpText("Left ctrl to swing your sword", 7f);
        }
    }

    public bool IsGameFlagSet(GameStateFlags flag)
    {
        return _gameStateFlags.Contains(flag);
    }

    public void FadeScreen(Color color, float duration)
    {
        StartFade(color, duration);
    }

    private void StartFade(Color color, float duration)
    {
        // A new fade replaces any running one and starts from the screen's current colour, so
        // interrupted fades continue smoothly.
        _currentFade = new TimeGate(duration);
        _currentFadeColorTarget = color;
        _currentFadeStartColor = ScreenFade.color;
    }

    public void ShowHelpText(string text, float duration)
    {
        _helpText.ShowHelpText(text, duration);
    }

    private void CompleteFade()
    {
        _currentFade = null;
        ScreenFade.color = _currentFadeColorTarget;
    }

    private void Update()
    {
        if (_currentFade != null)
        {
            UpdateFade();
        }

        if (_currentTimeScaleChange != null)
        {
            UpdateTimeScaleChange();
        }
    }

    private void UpdateFade()
    {
        _currentFade.Update(Time.deltaTime);
        
        if (_currentFade.TryTakeElapsed())
        {
            CompleteFade();
        }
        else
        {
            // ElapsedPercent runs from 0 to 1 over the fade's duration.
            ScreenFade.color = Color.Lerp(_currentFadeStartColor, _currentFadeColorTarget, _currentFade.ElapsedPercent);
        }
    }

    private void UpdateTimeScaleChange()
    {
        _currentTimeScaleChange.Update(Time.deltaTime);
        
        if (_currentTimeScaleChange.TryTakeElapsed())
        {
            CompleteTimeScaleChange();
        }
        else
        {
            Time.timeScale = Mathf.Lerp(_startingTimeScale, _targetTimeScale, _currentTimeScaleChange.ElapsedPercent);
            // This keeps the physics step proportional to the target scale during the transition,
            // for example 0.5 * 0.02 = 0.01 s. The original step is restored when it completes.
            Time.fixedDeltaTime = _targetTimeScale * 0.02f;
        }
    }

    private void CompleteTimeScaleChange()
    {
        Time.timeScale = _targetTimeScale;
        Time.fixedDeltaTime = _originalTimeScaleStep;
        _currentTimeScaleChange = null;
    }

    public void TransitionTimeScale(float targetScale, float timeToScale)
    {
        // The step is captured only when no transition runs, so a transition started before another
        // finishes keeps the true original.
        if (_currentTimeScaleChange == null)
        {
            _originalTimeScaleStep = Time.fixedDeltaTime;
        }
        _startingTimeScale = Time.timeScale;
        _targetTimeScale = targetScale;
        _currentTimeScaleChange = new TimeGate(timeToScale);
    }

    public HorizontalDirection DirectionTowardPlayer(WalkingActor walkingActor)
    {
        // The actor's own x is compared with the player's. Equal x means no direction.
        if (walkingActor.transform.position.x < GameController.Instance.Player.transform.position.x)
        {
            return HorizontalDirection.Right;
        }
        if (walkingActor.transform.position.x > GameController.Instance.Player.transform.position.x)
        {
            return HorizontalDirection.Left;
        }
        return HorizontalDirection.None;
    }

    public void DisablePlayerCameraFollow()
    {
        _cameraFollow.enabled = false;
    }

    public void EnablePlayerCameraFollow()
    {
        _cameraFollow.enabled = true;
    }

    public void PlayMusic(MusicIdentifiers id)
    {
        // In game over scenario when this triggers we need to kill this coroutine which is only that one and not really
        // generalized but what the hell
        StopMusicFade();
        
        // we have to do this to ensure we don't fade it out when we change music don't ask
        _musicPlayer.volume = _musicNormalVolume;
        
        _musicPlayer.Stop();
        // Every track loops except the boss intro, so callers can wait for the intro to finish by
        // checking MusicPlaying.
        _musicPlayer.loop = true;
        
        AudioClip clip;

        switch (id)
        {
            case MusicIdentifiers.Main:
                clip = _mainMusic;
                break;
            case MusicIdentifiers.BossIntro:
                clip = _bossIntro;
                _musicPlayer.loop = false;
                break;
            case MusicIdentifiers.Boss:
                clip = _bossFight;
                break;
            case MusicIdentifiers.Credits:
                clip = _credits;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(id), id, null);
        }

        _musicPlayer.clip = clip;
        _musicPlayer.Play();
    }

    public bool MusicPlaying()
    {
        return _musicPlayer.isPlaying;
    }

    public void StopMusic()
    {
        _musicPlayer.Stop();
    }

    /// <summary>
    /// Health bars are reset on every spawn. The first spawn snaps to black and fades in
    /// immediately, while later spawns fade to black, reset and hide the boss, then respawn after
    /// the fade.
    /// </summary>
    public void RunNextRespawn()
    {
        // Respawn basically: Fade to screen black, reset player health, reset boss fight, pop new Player prefab
        // HealthControllers reset and hide nowwww
        _playerHealth.Reset();
        _playerHealth.HideHealth();
        _bossHealth.Reset();
        _bossHealth.HideHealth();
        
        
        if (_spawnCount == 0)
        {
            ScreenFade.color = Color.black;
            PerformRespawn();
        }
        else
        {
            // Death respawn
            FadeScreen(Color.black, DeathFadeDuration);
            // The boss is reset before it is deactivated.
            _boss.ResetBoss();
            _boss.gameObject.SetActive(false);
            StartCoroutine(DelayRespawn());
        }
    }

    private IEnumerator DelayRespawn()
    {
        // The wait uses scaled time, so a slowed time scale lengthens the delay.
        yield return new WaitForSeconds(DeathFadeDuration);
        PerformRespawn();
    }

    public void FadeMusicOut(float duration)
    {
        StopMusicFade();
        _musicFade = StartCoroutine(RunFadeMusic(0f, duration));
    }

    public void FadeMusicIn(float duration = 2f)
    {
        StopMusicFade();
        _musicFade = StartCoroutine(RunFadeMusic(_musicNormalVolume, duration));
    }

    /// <summary>
    /// One fade runs at a time: a new fade or track replaces the running one.
    /// </summary>
    private void StopMusicFade()
    {
        if (_musicFade != null)
        {
            StopCoroutine(_musicFade);
        }
    }

    private IEnumerator RunFadeMusic(float targetVolume, float duration)
    {
        // The fade starts from the current volume, so interrupting one fade with another has no
        // jump.
        var initialVolume = _musicPlayer.volume;
        
        yield return CoroutineRunner.LerpFloat(duration, initialVolume, targetVolume, (v) =>
        {
            _musicPlayer.volume = v;
        });
    }

    /// <summary>
    /// Order matters. The player object must exist before input, camera and health are bound to it.
    /// </summary>
    private void PerformRespawn()
    {
        // Go from black to white screen
        FadeScreen(new Color(0, 0, 0, 0), FadeInDuration);
        
        PlayMusic(MusicIdentifiers.Main);
        
        // Actually spawn the player and the prefab
        var player = Instantiate(_playerPrefab, _playerSpawnPoint.transform.position, _playerSpawnPoint.rotation);
        _currentPlayer = player.GetComponent<Player>();
        
        // The sword flag survives death, so respawned players keep it.
        if (IsGameFlagSet(GameStateFlags.GotSword))
        {
            _currentPlayer.EquipSword();
        }

        _cameraFollow.Target = _currentPlayer.transform;
        _playerInput.Target = _currentPlayer.GetComponent<ActorInputTarget>();
        
        // disable input until start sequence is complete, not really used much and probably could be removed in a
        // bigger project
        _playerInput.enabled = false;
        
        // The old player object is not destroyed here.
        _currentPlayer.Initialize(_playerHealth);
        EnablePlayerCameraFollow();
        StartCoroutine(WaitSpawnControl());
    }

    private IEnumerator WaitSpawnControl()
    {
        // Input stays off for 5 scaled seconds after each spawn.
        yield return new WaitForSeconds(5);
        UpdateSpawnCounter();
        StartPlayerControl();
    }

    /// <summary>
    /// Player can now control the character again - unless they died already - in a bigger project, made sense, dunno
    /// for this guy
    /// </summary>
    private void StartPlayerControl()
    {
        _playerInput.enabled = true;
    }

    private void PlayCandleLightSound()
    {
        _candleLightSoundPlayer.Play();
    }

    /// <summary>
    /// Update various Flags based on Death Count
    /// </summary>
    private void UpdateSpawnCounter()
    {
        // _spawnCount is raised only after this check, so 1 here means the player has just
        // respawned after the first death.
        if (_spawnCount != 0)
        {
            Player.SetDiedOnce();
        }

        // Only the first two deaths play the candle sound. Deaths after the fourth set no new
        // flag.
        if (_spawnCount == 1)
        {
            PlayCandleLightSound();
            SetGameFlag(GameStateFlags.FirstDeath);
        }
        else if (_spawnCount == 2)
        {
            PlayCandleLightSound();
            SetGameFlag(GameStateFlags.SecondDeath);
        }
        else if (_spawnCount == 3)
        {
            SetGameFlag(GameStateFlags.ThirdDeath);
        }
        else if (_spawnCount == 4)
        {
            SetGameFlag(GameStateFlags.FourthDeath);
        }

        _spawnCount++;
    }

    /// <summary>
    /// Boss and GameOverSequence need these HealthControllers to do various graphical stuff
    /// </summary>
    public HealthController GetBossHealthController()
    {
        return _bossHealth;
    }

    public Transform GetCreditSequence()
    {
        return _creditSequence;
    }

    public void SetAnyKeyToExit()
    {
        // used in the credit sequence - change input controller so that any key quits the game
        Debug.Log("Any key to exit");
        // From here, input goes to the quit-only target.
        _playerInput.Target = _exitGameInputTarget;
    }

    public void LetBossFall()
    {
        // do this just after game over so he doesn't fall through the floor
        _boss.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
    }
}
