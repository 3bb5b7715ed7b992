/// <summary>
/// A chunk of a block stream (DataChunk) as PrefixedBlockReader takes it.
/// </summary>
internal interface ChunkSource
{
}
