/// <summary>
/// A node whose children are reached by position, other than an array.
/// </summary>
internal interface IKeyedList
{
    int Count { get; }

    Node2 this[int index] { get; }
}
