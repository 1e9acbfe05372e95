/*
 * Plays a scripted cutscene as a coroutine when an actor interacts with this object. The player is
 * frozen, turned to a set facing and left out of camera follow while music fades. Then a crystal
 * appears, slides to one point and fades out at a second. After a laugh sound, a sword appears,
 * flies to the player's receiving point while fading, and is equipped with the GotSword flag set.
 * At the end the player, camera and music are restored, the interaction is reported complete and
 * this object is deactivated.
 */
using System.Collections;
using UnityEngine;

public class GiveSwordInteraction : InteractiveObject
{
    [SerializeField]
    private float _audioVolume = 0.6f;

    [SerializeField]
    private HorizontalDirection _playerFacing = HorizontalDirection.Left;

    [SerializeField]
    private float _startDelay = 2f;

    [SerializeField]
    private float _giveCrystalDuration = 2f;

    [SerializeField]
    private float _takeCrystalDuration = 2f;

    [SerializeField]
    private float _finishedDelay = 2f;

    [SerializeField]
    private float _giveSwordDelay = 2f;

    [SerializeField]
    private float _postLaughDelay = 2f;

    [SerializeField]
    private float _produceSwordDelay = 2f;

    private AudioSource[] _audioSources;

    [SerializeField]
    private Transform _crystal;

    [SerializeField]
    private AudioClip _produceCrystalSound;

    [SerializeField]
    private float _produceCrystalDelay;

    [SerializeField]
    private Transform _giveCrystalPosition;
    
    [SerializeField]
    private Transform _takeCrystalPosition;

    [SerializeField]
    private AudioClip _gotSwordSound;

    [SerializeField]
    private AudioClip _monkLaugh;

    [SerializeField]
    private Transform _sword;

    private void Start()
    {
        // Every AudioSource under this object gets the same volume; PlaySound below only uses
        // index 0, so at least one child source is expected.
        _audioSources = GetComponentsInChildren<AudioSource>();
        foreach (AudioSource source in _audioSources)
        {
            source.volume = _audioVolume;
        }
    }

    private void PlaySound(int sourceIndex, AudioClip sound)
    {
        // Assigning a new clip to the shared source cuts off any sound still playing on it, so
        // each cue here replaces the last.
        _audioSources[sourceIndex].clip = sound;
        _audioSources[sourceIndex].Play();
    }

    protected override void StartInteraction(InteractingActor source)
    {
        // Returns at once; the whole scene runs on this component's coroutine over many frames.
        StartCoroutine(RunScene());
    }

    private IEnumerator RunScene()
    {        
        // Initial setup.
        GameController.Instance.Player.Freeze();
        GameController.Instance.Player.SetFacing(_playerFacing);
        GameController.Instance.DisablePlayerCameraFollow();
        GameController.Instance.FadeMusicOut(_startDelay);

        // First step: initial wait.
        yield return new WaitForSeconds(_startDelay);

        // Second step: produce crystal.
        Vector3 crystalStartPosition = _crystal.transform.position;
        SpriteRenderer crystalRenderer = _crystal.transform.GetComponent<SpriteRenderer>();
        // The crystal is made visible by setting its tint to opaque white.
        crystalRenderer.color = Color.white;
        PlaySound(0, _produceCrystalSound);
        yield return new WaitForSeconds(_produceCrystalDelay);

        yield return CoroutineRunner.LerpTime(_giveCrystalDuration, percentDone =>
        {
            _crystal.position = Vector3.Lerp(crystalStartPosition, _giveCrystalPosition.position, percentDone);
        });

        Color startingColor = Color.white;
        Color disappearColor = new Color(0f, 0f, 0f, 0f);
        // Moves and fades in one pass: at percentDone 0.5 the crystal is halfway between the two
        // points and half transparent.
        yield return CoroutineRunner.LerpTime(_takeCrystalDuration, percentDone =>
        {
            _crystal.position = Vector3.Lerp(_giveCrystalPosition.position, _takeCrystalPosition.position, percentDone);
            crystalRenderer.color = Color.Lerp(startingColor, disappearColor, percentDone);
        });

        yield return new WaitForSeconds(_giveSwordDelay);

        PlaySound(0, _monkLaugh);

        yield return new WaitForSeconds(_postLaughDelay);

        _sword.gameObject.SetActive(true);

        // The pause after the sword appears is _produceCrystalDelay plus _produceSwordDelay; with
        // the first left at 0 it is just the 2 s default of the second.
        yield return new WaitForSeconds(_produceCrystalDelay);

        yield return new WaitForSeconds(_produceSwordDelay);

        Vector3 swordStartPosition = _sword.position;
        SpriteRenderer swordRenderer = _sword.GetComponent<SpriteRenderer>();
        // Read once; the player is frozen, so the point stays valid for the flight.
        Vector3 giveItemPosition = GameController.Instance.Player.GetReceivedObjectPosition();

        // The sword flight reuses _takeCrystalDuration, so both fades last equally long.
        yield return CoroutineRunner.LerpTime(_takeCrystalDuration, percentDone =>
        {
            _sword.position = Vector3.Lerp(swordStartPosition, giveItemPosition, percentDone);
            swordRenderer.color = Color.Lerp(Color.white, disappearColor, percentDone);
        });

        // The flag is recorded before the sword is equipped, and the sound follows both.
        GameController.Instance.SetGameFlag(GameStateFlags.GotSword);
        GameController.Instance.Player.EquipSword();
        
        PlaySound(0, _gotSwordSound);

        // Final step: wait for the player to enjoy the scenery.
        yield return new WaitForSeconds(_finishedDelay);

        GameController.Instance.Player.ReleaseFreeze();
        GameController.Instance.EnablePlayerCameraFollow();
        GameController.Instance.FadeMusicIn();
        NotifyInteractionComplete();
        // Deactivation comes last because disabling this object stops its running coroutines and
        // ends the scene.
        this.gameObject.SetActive(false);
    }
}
