/*
 * Runs a blocking update loop that calls OnTick with a shared ScheduleSettings. In fixed-step
 * mode, elapsed stopwatch time accumulates and is spent in fixed steps; otherwise it is handed
 * over in one variable tick. All timing state is static, so every loop instance shares one clock,
 * accumulator and settings object. Frames that need several catch-up ticks raise a lag count that
 * switches the settings' enabled flag on and off.
 */
using System;
using System.Diagnostics;
using System.Threading;

internal abstract class TimedLoop
{
    private static TimeSpan accumulated;
    private static readonly Stopwatch stopwatch = new Stopwatch();
    private static readonly ScheduleSettings settings = new ScheduleSettings();
    private static int lagCount;
    private static long lastTicks;
    private static TimeSpan fixedStep = TimeSpan.FromMilliseconds(30.0);
    private static TimeSpan maxFrameTime = TimeSpan.FromMilliseconds(500.0);
    private static TimeSpan idleSleep = TimeSpan.FromMilliseconds(100.0);
    private static TimeSpan reportInterval = TimeSpan.FromMinutes(1);
    private static TimeSpan heartbeatInterval = TimeSpan.FromSeconds(10);
    private static bool stopRequested = false;
    public static TimeSpan NextDue;
    public static bool ResetPending;
    public static bool UseFixedStep = true;

    public abstract void OnTick(ScheduleSettings current);

    public static void Configure(TimeoutSettingsBase source)
    {
        // The step is set before the maximum frame time, because the MaxFrameTime setter checks
        // its value against the current step.
        FixedStep(source.readTimeout);
        MaxFrameTime(source.connectTimeout);
        UseFixedStep = source.isEnabled;
    }

    public static void Start(TimedLoop loop)
    {
        var target = loop;
        target.RunLoop();
    }

    private void RunLoop()
    {
        stopwatch.Start();
        for (;;){
            var t = stopwatch.Elapsed;
            var ticks = t.Ticks;
            // Only the elapsed time since the previous pass is added, so the accumulator carries
            // leftover time between passes.
            accumulated += TimeSpan.FromTicks(ticks - lastTicks);
            lastTicks = ticks;
            if (UseFixedStep && accumulated < fixedStep){
                t = fixedStep - accumulated;
                // Sleeps until one step should be ready. The cast drops the fraction of a
                // millisecond, so 29.7 ms sleeps 29 ms and the next pass may sleep again briefly.
                Thread.Sleep((int) t.TotalMilliseconds);
            }
            else{
                if (accumulated > maxFrameTime){
                    // Capping the backlog bounds the catch-up work: with the defaults, at most 500
                    // / 30 = 16 ticks run in one pass.
                    accumulated = maxFrameTime;
                }
                if (UseFixedStep){
                    settings.Interval(fixedStep);
                    var num = 0;
                    while (accumulated >= fixedStep && !stopRequested){
                        settings.Timeout(settings.Timeout() + fixedStep);
                        settings.LastUpdated(settings.LastUpdated() + fixedStep);
                        accumulated -= fixedStep;
                        num++;
                        // A pending reset moves NextDue to the current timeout total before the
                        // usual step is added.
                        if (ResetPending){
                            ResetPending = false;
                            NextDue = settings.Timeout();
                        }
                        NextDue += fixedStep;
                        PerformanceMonitor.RecordFrame(settings);
                        OnTick(settings);
                    }
                    // Each extra tick beyond one in a pass counts as lag. Example: three ticks in
                    // one pass add 2.
                    lagCount += Math.Max(0, num - 1);
                    // The enabled flag turns on once lag reaches 5 and turns off only after lag
                    // drains to 0. Lag drains by one on each pass that ran exactly one tick.
                    if (settings.IsEnabled()){
                        if (lagCount == 0){
                            settings.IsEnabled(false);
                        }
                    }
                    else if (lagCount >= 5){
                        settings.IsEnabled(true);
                    }
                    if (num == 1 && lagCount > 0){
                        lagCount--;
                    }
                    // After the loop, Interval reports the total time covered in this pass, such
                    // as 90 ms for three 30 ms steps.
                    settings.Interval(TimeSpan.FromTicks(fixedStep.Ticks * num));
                }
                else{
                    // Variable mode spends all accumulated time in one tick, then sleeps the idle
                    // delay. NextDue still advances by the fixed step here.
                    settings.Interval(accumulated);
                    settings.Timeout(settings.Timeout() + accumulated);
                    settings.LastUpdated(settings.LastUpdated() + accumulated);
                    accumulated = TimeSpan.Zero;
                    if (ResetPending){
                        ResetPending = false;
                        NextDue = settings.Timeout();
                    }
                    NextDue += fixedStep;
                    PerformanceMonitor.RecordFrame(settings);
                    OnTick(settings);
                    Thread.Sleep(idleSleep);
                }
            }
            if (stopRequested){
                break;
            }
        }
    }

    public static TimeSpan MaxFrameTime()
    {
        return maxFrameTime;
    }

    /// <summary>
    /// Must be non-negative and at least the current fixed step, so one full step can always fit in
    /// a frame.
    /// </summary>
    public static void MaxFrameTime(TimeSpan value)
    {
        if (value < TimeSpan.Zero){
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354053249), (Exception)null);
        }
        if (value < fixedStep){
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354053218), (Exception)null);
        }
        maxFrameTime = value;
    }

    public static TimeSpan FixedStep()
    {
        return fixedStep;
    }

    /// <summary>
    /// Zero is rejected as well as negative values, since a zero step could never drain the
    /// accumulator.
    /// </summary>
    public static void FixedStep(TimeSpan value)
    {
        if (value <= TimeSpan.Zero){
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354053164), (Exception)null);
        }
        fixedStep = value;
    }

    public static TimeSpan IdleSleep()
    {
        return idleSleep;
    }

    public static void IdleSleep(TimeSpan value)
    {
        if (value <= TimeSpan.Zero){
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354053164), (Exception)null);
        }
        idleSleep = value;
    }

    public static TimeSpan ReportInterval()
    {
        return reportInterval;
    }

    public static void ReportInterval(TimeSpan value)
    {
        if (value <= TimeSpan.Zero){
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354053164), (Exception)null);
        }
        reportInterval = value;
    }

    public static TimeSpan HeartbeatInterval()
    {
        return heartbeatInterval;
    }

    public static void HeartbeatInterval(TimeSpan value)
    {
        if (value <= TimeSpan.Zero){
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354053164), (Exception)null);
        }
        heartbeatInterval = value;
    }
}
