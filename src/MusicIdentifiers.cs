/// <summary>
/// Identifies music tracks; the order follows the order of play in the game.
/// </summary>
public enum MusicIdentifiers
{
    Main,
    BossIntro,
    Boss,
    Credits,
}
