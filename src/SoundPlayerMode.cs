/*
 * Declares a two-value enum choosing between a fixed and a randomized rate.
 */
using UnityEngine;

#region Enums

public enum SoundPlayerMode
{
    FixedRate,
    RandomizedRate,
}

#endregion
