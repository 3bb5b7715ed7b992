/*
 * Removes nodes from the tail up to and including the target node; if the target is not in the
 * list, every node is removed.
 */
using System.Collections.Generic;

internal static class LinkedListExtensions
{
    public static void TruncateTo<T>(this LinkedList<T> list, LinkedListNode<T> target)
    {
        if (list.Count == 0)
        {
            return;
        }

        while (list.Count > 0)
        {
            LinkedListNode<T> last = list.Last;
            list.RemoveLast();
            if (last == target)
            {
                break;
            }
        }
    }
}
