/// <summary>
/// Names the resources that ResourceLookup reads: a ResourceManager built from this type looks
/// for them under its name.
/// </summary>
internal sealed class ResourceMarker
{
}
