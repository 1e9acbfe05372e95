/*
 * Runs a boss intro, then hands the boss to its AI. While the intro runs the player is frozen
 * every frame. First the camera glides from its current spot to the boss plus an offset over
 * cameraFocusDuration. Then the boss's AnimationSequence plays, and when it completes, the walker
 * AI, boss music, player movement and camera follow are restored. ResetBoss returns health,
 * position, facing, components and the sequence to their pre-intro state so the intro can replay.
 */
using UnityEngine;

public class BossController : MonoBehaviour
{
    /// <summary>
    /// Added to the boss position to get the camera target; the default puts the view 1.5 units
    /// left of the boss.
    /// </summary>
    public Vector3 _cameraShiftOffset = new Vector3(-1.5f, 0f, 0f);
    public float cameraFocusDuration;
    private AnimationSequence _sequence;
    private WalkingActorController _walker;
    private bool _introComplete;

    private bool _cameraShifted;
    private TimeLerp<Vector3> _cameraShift;
    private HealthController _health;

    private CombatActor _combat;

    private Vector3 _initialPosition;

    // Use this for initialization
    private void Start()
    {
        _sequence = GetComponent<AnimationSequence>();
        _walker = GetComponent<WalkingActorController>();
        _initialPosition = transform.position;
        _combat = GetComponent<CombatActor>();
        _health = GameController.Instance.GetBossHealthController();

        // The boss's CombatActor takes damage against the shared boss health controller supplied
        // by the game controller.
        _combat.Initialize(_health);

        ResetBoss();
    }

    public void ResetBoss()
    {
        GameController.Instance.GetBossHealthController().Reset();
        _introComplete = false;
        _walker.enabled = false;
        transform.position = _initialPosition;
        var walking = GetComponent<WalkingActor>();
        walking.StopWalking();
        walking.SetFacing(HorizontalDirection.Left);
        _cameraShifted = false;
        _cameraShift = null;
        GetComponent<CombatActorController>().enabled = true;
        _combat.enabled = true;
        _sequence.Reset();
    }

    // Update is called once per frame
    private void Update()
    {
        if (_introComplete)
        {
            return;
        }

        // Re-applied on every intro frame so the player stays frozen until the intro ends.
        GameController.Instance.Player.Freeze();

        if (!_cameraShifted)
        {
            if (_cameraShift == null)
            {
                GameController.Instance.Player.ShowHealth();

                GameController.Instance.PlayMusic(MusicIdentifiers.BossIntro);
                GameController.Instance.DisablePlayerCameraFollow();
                // The lerp is created lazily on the first shift frame, so it starts from wherever
                // the camera is at that moment.
                _cameraShift = new TimeLerp<Vector3>(
                    Camera.main.transform.position,
                    transform.position + _cameraShiftOffset,
                    cameraFocusDuration,
                    Vector3.Lerp);
            }

            _cameraShift.Update(Time.deltaTime);
            var transformed = _cameraShift.GetTransformedValue();
            // Only x and y follow the lerp; z is kept so the camera keeps its depth.
            Camera.main.transform.position = new Vector3(
                transformed.x,
                transformed.y,
                Camera.main.transform.position.z);

            if (_cameraShift.IsComplete())
            {
                _cameraShift = null;
                _cameraShifted = true;
            }

            return;
        }

        // Starting the sequence takes its own frame; completion is checked from the next Update
        // on.
        if (!_sequence.Started)
        {
            _health.ShowHealth();
            _sequence.StartSequence();
            return;
        }

        if (_sequence.IsComplete())
        {
            _walker.enabled = true;
            _introComplete = true;

            GameController.Instance.PlayMusic(MusicIdentifiers.Boss);
            GameController.Instance.Player.ReleaseFreeze();
            GameController.Instance.EnablePlayerCameraFollow();
        }
    }
}
