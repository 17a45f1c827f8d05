/*
 * Null-or-empty test for any non-generic collection, such as arrays.
 */
using System.Collections;

public static class CollectionExtensions
{
    public static bool IsNullOrEmpty(this ICollection collection)
    {
        return collection == null || collection.Count == 0;
    }
}
