/*
 * Asset listing walk directions with base durations, plus a factor that randomly lengthens each
 * duration.
 */
using UnityEngine;

[System.Serializable]
public class WalkPatternData
{
    public HorizontalDirection Direction;
    public float Duration;
}

[CreateAssetMenu(menuName = "Actors/Walk Pattern")]
public class WalkPattern : ScriptableObject
{
    public float RandomizationFactor;
    public WalkPatternData[] States;
}
