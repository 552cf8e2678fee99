using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Random numbers and random picks from collections, on UnityEngine.Random.
/// </summary>
public static class Randomizer
{
    public static float Float(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Both bounds are included.
    /// </summary>
    public static int Int(int min, int max)
    {
        return UnityEngine.Random.Range(min, max + 1);
    }

    public static T Select<T>(IList<T> items)
    {
        return items.Count == 0 ? default(T) : items[Int(0, items.Count - 1)];
    }

    /// <summary>
    /// Prefers the items that pass the filter; when none does, picks among all of them.
    /// </summary>
    public static T Select<T>(IEnumerable<T> items, System.Func<T, bool> preferred)
    {
        List<T> all = items.ToList();
        List<T> passing = all.Where(preferred).ToList();
        return Select(passing.Count > 0 ? passing : all);
    }

    /// <summary>
    /// Up to count different items in random order.
    /// </summary>
    public static IEnumerable<T> Select<T>(IEnumerable<T> items, int count)
    {
        List<T> left = items.ToList();
        List<T> result = new List<T>();
        while (result.Count < count && left.Count > 0)
        {
            int i = Int(0, left.Count - 1);
            result.Add(left[i]);
            left.RemoveAt(i);
        }
        return result;
    }

    public static IEnumerable<T> Select<T>(IEnumerable<T> items, int count, System.Func<T, bool> filter)
    {
        return Select(items.Where(filter), count);
    }
}
