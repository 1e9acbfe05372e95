/// <summary>
/// Outcomes of a hit: miss, damage, death, or target already dead.
/// </summary>
public enum HitResult
{
    Miss,
    Damage,
    Death,
    AlreadyDead,
}
