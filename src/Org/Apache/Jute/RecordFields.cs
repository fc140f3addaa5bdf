using System;
using System.Collections.Generic;
using System.Linq;

namespace Org.Apache.Jute;

/// <summary>
/// By-value equality and hash codes of the buffer and vector fields of records: two such fields are
/// equal when both are null, or both hold equal elements in the same order.
/// </summary>
internal static class RecordFields
{
    public static bool SequenceEquals<T>(IEnumerable<T> a, IEnumerable<T> b) =>
        ReferenceEquals(a, b) || (a != null && b != null && a.SequenceEqual(b));

    public static int SequenceHash<T>(IEnumerable<T> sequence)
    {
        var hash = new HashCode();
        foreach (T element in sequence ?? Enumerable.Empty<T>())
        {
            hash.Add(element);
        }
        return hash.ToHashCode();
    }
}
