/// <summary>
/// How many items an element's selection store may hold: None refuses inserts, Single keeps one.
/// </summary>
internal enum StoreState
{
    None,
    Single
}
