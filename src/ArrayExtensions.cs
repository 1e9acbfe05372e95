/*
 * Picks a uniformly random element, or the type's default value for an empty array.
 */
using UnityEngine;

public static class ArrayExtensions
{
    public static T Random<T>(this T[] items)
    {
        if (items.Length == 0)
        {
            return default(T);
        }

        var index = UnityEngine.Random.Range(0, items.Length);
        return items[index];
    }
}
