// The smallest form of ExportExtensions while src/ExportExtensions.cs (the text report, with the
// image exporters' step) is left out of the build, so that the chart's copy-report command
// compiles: an empty report. It goes when that file comes in.
internal static class ExportExtensions
{
    public static string ToDocumentString(this Document2 document)
    {
        return string.Empty;
    }
}
