/*
 * Small first-element and emptiness checks over arrays and lists; each throws
 * ArgumentNullException on null instead of treating null as empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class CollectionHelpers {

    internal static T FirstOrDefaultElement<T>(T[] items) {
        if (items == null) {
            throw new ArgumentNullException();
        }
        if (items.Length == 0) {
            // An empty array returns default(T), so callers cannot tell it apart from an array
            // whose first element is default.
            return default(T);
        }
        return items[0];
    }

    internal static bool AnyElements<T>(T[] items) {
        if (items == null) {
            throw new ArgumentNullException();
        }
        return items.Length != 0;
    }

    internal static bool AnyListItems<T>(List<T> items) {
        if (items == null) {
            throw new ArgumentNullException();
        }
        return items.Count != 0;
    }
}
