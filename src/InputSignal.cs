/// <summary>
/// Signals PlayerInput builds each frame from axes, buttons and keys.
/// </summary>
public enum InputSignal
{
    None,
    Left,
    Right,
    Up,
    Down,
    MovementAction,
    NextGameFlag,
    Fire1,
    QuitGame,
}
