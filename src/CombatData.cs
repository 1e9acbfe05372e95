using UnityEngine;

#region Enums

/// <summary>
/// The WeaponIdentifiers is an enum used by most scripts to identify exactly what weapon is currently being used
/// or what specific weapon(s) are owned by a fighter.
///
/// Whenever you define a new weapon, you must define its WeaponIdentifier here.
/// </summary>
public enum WeaponIdentifiers
{
    /// <summary>
    /// Punch is bare fists, used when no sword is held.
    /// </summary>
    Punch,
    Sword,
}

/// <summary>
/// Describes one fighter's facing relative to another: toward or away.
/// </summary>
public enum RelativeFacing
{
    Toward,
    Away,
}

#endregion
