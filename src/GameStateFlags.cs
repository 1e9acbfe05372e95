/// <summary>
/// Progress stages numbered 0 through 6; the cutscenes set GotCrystal and GotSword.
/// </summary>
public enum GameStateFlags
{
    FirstDeath = 0b0000,
    MonkLaughed = 0b0001,
    SecondDeath = 0b0010,
    ThirdDeath = 0b0011,
    GotCrystal = 0b0100,
    FourthDeath = 0b0101,
    GotSword = 0b0110,
}
