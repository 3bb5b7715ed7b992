/// <summary>
/// What kind of type a contract describes, and so how it is written and read.
/// </summary>
internal enum DescriptorKind
{
    Component,
    Dictionary,
    Dynamic,
    Type
}
