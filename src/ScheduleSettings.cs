/*
 * Holds a timeout, an interval, a last-updated time and an enabled flag. Anyone can read them, but
 * only code inside the assembly can set them.
 */
using System;

internal sealed class ScheduleSettings
{
	public ScheduleSettings()
	{
		Timeout(TimeSpan.Zero);
		Interval(TimeSpan.Zero);
		LastUpdated(DateTime.Now);
		IsEnabled(false);
	}

	/// <summary>
	/// LastUpdated is not set here or in the next constructor, so it stays default(DateTime),
	/// unlike the DateTime.Now set by the parameterless constructor. The first argument becomes
	/// Timeout and the second becomes Interval.
	/// </summary>
	public ScheduleSettings(TimeSpan executionDelay, TimeSpan executionDuration)
	{
		Timeout(executionDelay);
		Interval(executionDuration);
		IsEnabled(false);
	}

	public ScheduleSettings(TimeSpan executionDelay, TimeSpan executionDuration, bool timeElapsed)
	{
		Timeout(executionDelay);
		Interval(executionDuration);
		IsEnabled(timeElapsed);
	}

	public TimeSpan Timeout()
	{
		return timeout;
	}

	internal void Timeout(TimeSpan value)
	{
		timeout = value;
	}

	public TimeSpan Interval()
	{
		return interval;
	}

	internal void Interval(TimeSpan value)
	{
		interval = value;
	}

	public DateTime LastUpdated()
	{
		return lastUpdated;
	}

	internal void LastUpdated(DateTime value)
	{
		lastUpdated = value;
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	internal void IsEnabled(bool value)
	{
		isEnabled = value;
	}

	private TimeSpan timeout;

	private TimeSpan interval;

	private DateTime lastUpdated;

	private bool isEnabled;
}
