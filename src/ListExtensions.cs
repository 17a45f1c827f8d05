/*
 * Random pick, random removal and in-place shuffle helpers for List<T>; picking from or removing
 * from an empty list yields default(T).
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
    private static System.Random rng = new System.Random();

    public static T GetRandomItem<T>(this List<T> list)
    {
        if (list.Count > 0)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
        return default(T);
    }

    public static T RemoveRandomItem<T>(this List<T> list)
    {
        if (list.Count > 0)
        {
            T item = list[UnityEngine.Random.Range(0, list.Count)];
            // Remove deletes the first element equal to the picked one, which with duplicates may
            // not be the chosen index.
            list.Remove(item);
            return item;
        }
        return default(T);
    }

    public static bool IsNullOrEmpty<T>(this List<T> list)
    {
        return list == null || list.Count == 0;
    }

    public static bool RemoveFirst<T>(this List<T> list, Predicate<T> match)
    {
        // With no match, Find gives default(T); Remove then returns false unless the list holds
        // that value.
        return list.Remove(list.Find(match));
    }

    public static void Shuffle<T>(this List<T> list)
    {
        int n = list.Count;
        // Fisher–Yates: for 3 items, index 2 swaps with a random index 0..2, then index 1 with
        // 0..1.
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
