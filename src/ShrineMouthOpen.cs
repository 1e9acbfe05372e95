/*
 * Plays the shrine's crystal cutscene as a coroutine when an actor interacts with this object.
 * After freezing the player and fading music, it hides the flame and pans the camera to the mouth
 * while a glow rises and the mouth moves. A crystal then flies to the player's receiving point as
 * the glow brightens, and the camera pans back while the glow dies. The crystal fades into the
 * player's Center, is parented to the player, and sets GotCrystal. Die is a separate entry point
 * that only plays the parent animator's death and hides the mouth.
 */
using System.Collections;
using UnityEngine;

public class ShrineMouthOpen : InteractiveObject
{
    [SerializeField]
    private float _audioVolume = 0.6f;

    [SerializeField]
    private HorizontalDirection _playerFacing = HorizontalDirection.Left;

    [SerializeField]
    private float _startDelay = 2f;

    [SerializeField]
    private float _flameOutDelay = 2f;

    [SerializeField]
    private float _mouthOpenDuration = 5f;

    [SerializeField]
    private float _glowLightTargetIntensity = 10f;

    [SerializeField]
    private float _secondStepDuration = 1f;

    [SerializeField]
    private float _secondStepGlowLightIntensity = 30f;

    [SerializeField]
    private float _thirdStepDuration = 10f;

    [SerializeField]
    private float _takeCrystalDuration = 2f;

    [SerializeField]
    private float _finishedDelay = 2f;

    /// <summary>
    /// Filled in Start from child sources; the scene plays on indices 0, 1 and 2, so at least three
    /// are expected.
    /// </summary>
    private AudioSource[] _audioSources;

    [SerializeField]
    private AudioClip _flameOutSound;

    [SerializeField]
    private AudioClip _phaseOneSound;

    [SerializeField]
    private AudioClip _phaseTwoSound;

    [SerializeField]
    private AudioClip _phaseThreeSound;

    [SerializeField]
    private AudioClip _gotCrystalSound;

    [SerializeField]
    private Light _glowLight;

    [SerializeField]
    private Transform _mouth;

    [SerializeField]
    private Transform _mouthTargetPosition;

    [SerializeField]
    private Transform _crystal;

    [SerializeField]
    private Transform _flameContainer;

    private void Start()
    {
        _audioSources = GetComponentsInChildren<AudioSource>();
        foreach (AudioSource source in _audioSources)
        {
            source.volume = _audioVolume;
        }
    }

    private void PlaySound(int sourceIndex, AudioClip sound)
    {
        _audioSources[sourceIndex].clip = sound;
        _audioSources[sourceIndex].Play();
    }

    public void Die()
    {
        // Fires the Die trigger on the nearest Animator on this object or its parents, then hides
        // the mouth.
        GetComponentInParent<Animator>().SetTrigger("Die");
        _mouth.gameObject.SetActive(false);
    }

    protected override void StartInteraction(InteractingActor source)
    {
        StartCoroutine(RunScene());
    }

    private IEnumerator RunScene()
    {        
        // Initial setup.
        GameController.Instance.Player.Freeze();
        GameController.Instance.Player.SetFacing(_playerFacing);
        GameController.Instance.DisablePlayerCameraFollow();
        GameController.Instance.FadeMusicOut(_startDelay);

        // First step: wait after flame has gone out.
        yield return new WaitForSeconds(_startDelay);

        // Second step: large animation.
        _flameContainer.gameObject.SetActive(false);

        // Source 2 is used again for phase three, so that later clip replaces this one.
        PlaySound(2, _flameOutSound);

        yield return new WaitForSeconds(_flameOutDelay);

        Vector3 mouthStartPosition = _mouth.position;
        // The camera is moved directly here, which relies on camera follow having been turned off
        // during setup.
        Transform camera = Camera.main.transform;

        Vector3 cameraStartPosition = camera.position;
        // Only x changes: from (0, 1, -10) with the mouth at x 5, the camera pans to (5, 1, -10).
        Vector3 mouthCameraPosition = new Vector3(_mouth.transform.position.x, cameraStartPosition.y, cameraStartPosition.z);

        PlaySound(0, _phaseOneSound);

        yield return CoroutineRunner.LerpTime(_mouthOpenDuration, percentDone =>
        {
            
            camera.position = Vector3.Lerp(cameraStartPosition, mouthCameraPosition, percentDone);
            // With defaults the glow climbs from 0 to 10 over 5 s while the mouth slides to its
            // target.
            _glowLight.intensity = Mathf.Lerp(0.0f, _glowLightTargetIntensity, percentDone);
            _mouth.position = Vector3.Lerp(mouthStartPosition, _mouthTargetPosition.position, percentDone);
        });

        _crystal.gameObject.SetActive(true);

        // Sampled once; the player is frozen, so the point holds for both crystal moves.
        Vector3 takeCrystalPosition = GameController.Instance.Player.GetReceivedObjectPosition();
        Vector3 crystalStartPosition = _crystal.transform.position;

        PlaySound(1, _phaseTwoSound);

        yield return CoroutineRunner.LerpTime(_secondStepDuration, percentDone =>
        {
            _crystal.position = Vector3.Lerp(crystalStartPosition, takeCrystalPosition, percentDone);
            // With defaults the glow climbs from 10 to 30 over 1 s as the crystal reaches the
            // player.
            _glowLight.intensity = Mathf.Lerp(_glowLightTargetIntensity, _secondStepGlowLightIntensity, percentDone);
        });

        // The camera comes back 1 unit left of where it started, e.g. (0, 1, -10) to (-1, 1, -10).
        Vector3 cameraReturnPosition = cameraStartPosition - new Vector3(1, 0, 0);

        PlaySound(2, _phaseThreeSound);
        yield return CoroutineRunner.LerpTime(_thirdStepDuration, percentDone =>
        {
            // With defaults the glow falls from 30 to 0 over 10 s during the pan back.
            _glowLight.intensity = Mathf.Lerp(_secondStepGlowLightIntensity, 0.0f, percentDone);
            camera.position = Vector3.Lerp(mouthCameraPosition, cameraReturnPosition, percentDone);
        });

        SpriteRenderer crystalRenderer = _crystal.transform.GetComponent<SpriteRenderer>();
        Light crystalLight = _crystal.transform.GetComponentInChildren<Light>();
        // The glow behaviour's coroutines are stopped before the light's intensity is captured,
        // and the fade starts from that value.
        _crystal.transform.GetComponentInChildren<GlowingLightBehavior>().StopAllCoroutines();
        Color startingColor = crystalRenderer.color;
        Color targetColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        float startingLightIntensity = crystalLight.intensity;

        yield return CoroutineRunner.LerpTime(_takeCrystalDuration, percentDone =>
        {
            crystalLight.intensity = Mathf.Lerp(startingLightIntensity, 0.0f, percentDone);
            crystalRenderer.color = Color.Lerp(startingColor, targetColor, percentDone);
            // Player.Center is read on every frame of the fade, not captured once like the start
            // point.
            _crystal.position = Vector3.Lerp(takeCrystalPosition, GameController.Instance.Player.Center, percentDone);
        });
        // Parenting to the player keeps the now invisible crystal with the player afterwards.
        _crystal.transform.SetParent(GameController.Instance.Player.transform);
        GameController.Instance.SetGameFlag(GameStateFlags.GotCrystal);
        PlaySound(0, _gotCrystalSound);

        // Final step: wait for the player to enjoy the scenery.
        yield return new WaitForSeconds(_finishedDelay);

        GameController.Instance.Player.ReleaseFreeze();
        GameController.Instance.EnablePlayerCameraFollow();
        GameController.Instance.FadeMusicIn();
        NotifyInteractionComplete();
        // Deactivation comes last because disabling this object stops its coroutines.
        this.gameObject.SetActive(false);
    }
}
