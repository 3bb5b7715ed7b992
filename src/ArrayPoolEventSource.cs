/*
 * Defines an EventSource published under a fixed name that reports buffer rentals, allocations and
 * trims, with the single instance exposed as Log. The rent and allocate events pack their int
 * arguments into a stack-allocated EventData array and call WriteEventCore, while the trim event
 * uses a WriteEvent overload. Each method passes the same id as its Event attribute, and the
 * argument order sets the order of the payload fields.
 */
using System.Diagnostics.Tracing;

[EventSource(Name = "System.Buffers.ArrayPoolEventSource")]
internal sealed partial class ArrayPoolEventSource : EventSource {
    internal static readonly ArrayPoolEventSource Log = new ArrayPoolEventSource();

    /// <summary>
    /// Why BufferAllocated gave out a new buffer.
    /// </summary>
    internal enum Payload
    {
    }

    [Event(1, Level = EventLevel.Verbose)]
    internal unsafe void BufferRented(int bufferId, int bufferSize, int poolId, int bucketId) {
        // Each slot points at a parameter's own stack storage, which stays valid while
        // WriteEventCore runs, so no object array is built; Size 4 matches an int.
        EventSource.EventData* ptr = stackalloc EventSource.EventData[4];
        EventSource.EventData* ptr2 = ptr;
        *ptr2 = default(EventSource.EventData);
        ptr2->Size = 4;
        ptr2->DataPointer = (nint)(&bufferId);
        EventSource.EventData* ptr3 = ptr + 1;
        *ptr3 = default(EventSource.EventData);
        ptr3->Size = 4;
        ptr3->DataPointer = (nint)(&bufferSize);
        EventSource.EventData* ptr4 = ptr + 2;
        *ptr4 = default(EventSource.EventData);
        ptr4->Size = 4;
        ptr4->DataPointer = (nint)(&poolId);
        EventSource.EventData* ptr5 = ptr + 3;
        *ptr5 = default(EventSource.EventData);
        ptr5->Size = 4;
        ptr5->DataPointer = (nint)(&bucketId);
        WriteEventCore(1, 4, ptr);
    }

    [Event(2, Level = EventLevel.Informational)]
    internal unsafe void BufferAllocated(int bufferId, int bufferSize, int poolId, int bucketId, Payload reason) {
        // Five slots, one per parameter; reason is an enum with int as its default underlying
        // type, so it also takes 4 bytes.
        EventSource.EventData* ptr = stackalloc EventSource.EventData[5];
        EventSource.EventData* ptr2 = ptr;
        *ptr2 = default(EventSource.EventData);
        ptr2->Size = 4;
        ptr2->DataPointer = (nint)(&bufferId);
        EventSource.EventData* ptr3 = ptr + 1;
        *ptr3 = default(EventSource.EventData);
        ptr3->Size = 4;
        ptr3->DataPointer = (nint)(&bufferSize);
        EventSource.EventData* ptr4 = ptr + 2;
        *ptr4 = default(EventSource.EventData);
        ptr4->Size = 4;
        ptr4->DataPointer = (nint)(&poolId);
        EventSource.EventData* ptr5 = ptr + 3;
        *ptr5 = default(EventSource.EventData);
        ptr5->Size = 4;
        ptr5->DataPointer = (nint)(&bucketId);
        EventSource.EventData* ptr6 = ptr + 4;
        *ptr6 = default(EventSource.EventData);
        ptr6->Size = 4;
        ptr6->DataPointer = (nint)(&reason);
        WriteEventCore(2, 5, ptr);
    }

    [Event(3, Level = EventLevel.Verbose)]
    internal void BufferTrimmed(int bufferId, int bufferSize, int poolId) {
        // Three ints match a WriteEvent overload, so this event needs no manual packing.
        WriteEvent(3, bufferId, bufferSize, poolId);
    }
}
