using System.IO;

/// <summary>
/// Writes a chart model to a stream in one file format.
/// </summary>
internal interface ExporterBase
{
    void Export(Element2 element, Stream stream);
}
