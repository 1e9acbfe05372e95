/*
 * Maps absolute directions to a sign for scaling horizontal movement.
 */
using System;

public enum HorizontalDirection
{
    None,
    Left,
    Right,
    TowardPlayer,
    AwayFromPlayer,
}

public static class HorizontalDirectionExtensions
{
    public static int GetMultiplier(this HorizontalDirection direction)
    {
        switch (direction)
        {
                case HorizontalDirection.None:
                    return 0;
                case HorizontalDirection.Left:
                    return -1;
                case HorizontalDirection.Right:
                    return 1;
                // TowardPlayer and AwayFromPlayer have no fixed sign and throw here, like any
                // unlisted value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
        }
    }
}
