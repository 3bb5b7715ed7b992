// The smallest form of PerformanceMonitor while src/CalroVan.Source.cs, which holds the full class,
// is left out of the build, so that TimedLoop compiles. It goes when that file comes in.
internal static class PerformanceMonitor
{
    internal static void RecordFrame(ScheduleSettings settings)
    {
    }
}
