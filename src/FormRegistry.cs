/*
 * Routes log output to a console that keeps a typed input line at the bottom, mirrors it to a
 * remote sink when one is set and reports errors through Sentry. Most log methods queue a colour
 * and text pair and also pass the text to the sink; LogPlain only queues, and WriteColored writes
 * straight to the console. Queued lines reach the console only when Flush drains the queue,
 * erasing the input line before each one and redrawing it after. Start comes first to set the
 * refresh callback, push blank lines and initialise Sentry; WriteEntry then refreshes, reads keys
 * and flushes in one step.
 */
using Sentry;
using Sentry.Protocol;
using System;
using System.Collections.Concurrent;

internal static class FormRegistry
{
	private static readonly ConsoleBuffer consoleBuffer = new ConsoleBuffer();

	/// <summary>
	/// Next due time on the clock that ScheduleSettings.Timeout reports; it starts at zero, so the
	/// first check is due unless Timeout returns a negative span.
	/// </summary>
	private static TimeSpan nextRefresh = TimeSpan.Zero;

	private static TimeSpan refreshInterval = TimeSpan.FromMilliseconds(330.0);

	private static Action<ConsoleBuffer> refreshCallback;

	private static ILogHost remoteSink;

	/// <summary>
	/// Lets log calls enqueue while Flush dequeues; lines reach the console in the order they were
	/// queued.
	/// </summary>
	private static ConcurrentQueue<ValueTuple<ConsoleColor, string>> pendingLines = new ConcurrentQueue<ValueTuple<ConsoleColor, string>>();

	/// <summary>
	/// Affects only console text: once a remote sink is set, tags are dropped from console lines,
	/// but the sink still receives them.
	/// </summary>
	private static bool appendTags = true;

	public static void Start(TimeoutSettingsBase settings, Action<ConsoleBuffer> refresh, Action<string> inputHandler)
	{
		FormRegistry.refreshCallback = refresh;
		FormRegistry.consoleBuffer.EraseRow(Console.WindowHeight);
		if (inputHandler != null)
		{
			FormRegistry.consoleBuffer.SetInputHandler(inputHandler);
		}
		// One blank line per window row scrolls earlier output away before logging starts.
		for (int i = 0; i < Console.WindowHeight; i++)
		{
			Console.WriteLine(string.Empty);
		}
		try
		{
			SentrySdk.Init(settings.defaultLabel);
			// Queued like any other line, so it appears only at the next Flush.
			FormRegistry.LogPlain(StringTable.Lookup(1354050864));
		}
		catch (Exception value)
		{
			// A failed Sentry init is logged in red with no tag and does not stop startup.
			FormRegistry.LogErrorTagged(value.ToString(), string.Empty);
		}
	}

	public static void Reset()
	{
	}

	public static void SetRemoteSink(ILogHost sink)
	{
		FormRegistry.remoteSink = sink;
		FormRegistry.appendTags = false;
	}

	public static void WriteColored(params object[] parts)
	{
		FormRegistry.consoleBuffer.EraseRow(FormRegistry.consoleBuffer.inputLine.Length);
		for (int i = 0; i < parts.Length; i++)
		{
			if (i % 2 == 0)
			{
				// Parts alternate colour and text: even indexes must hold boxed ints, which are
				// cast to ConsoleColor, and odd indexes hold strings, so four parts give two
				// coloured runs.
				Console.ForegroundColor = (ConsoleColor)((int)parts[i]);
			}
			else
			{
				Console.Write((string)parts[i]);
			}
		}
		// Moves down a row only when the text left the cursor mid-row, so the input line is
		// redrawn on a row of its own.
		if (Console.CursorLeft != 0)
		{
			Console.CursorTop++;
		}
		FormRegistry.consoleBuffer.DrawInputLine();
	}

	public static void CaptureError(Exception value)
	{
		if (SentrySdk.IsEnabled)
		{
			// With Sentry on, the exception goes only to Sentry and nothing is logged locally.
			SentrySdk.CaptureException(value);
			return;
		}
		FormRegistry.LogErrorTagged(value.ToString(), string.Empty);
	}

	public static void CaptureException(string message, Exception value)
	{
		if (SentrySdk.IsEnabled)
		{
			Exception exception = value;
			SentryId sentryId = SentrySdk.CaptureException(exception);
		}
	}

	public static void CaptureMessage(string text)
	{
		if (SentrySdk.IsEnabled)
		{
			string message = text;
			SentryId sentryId = SentrySdk.CaptureMessage(message, SentryLevel.Error);
		}
	}

	public static void LogDebug(string value)
	{
		FormRegistry.pendingLines.Enqueue(new ValueTuple<ConsoleColor, string>(ConsoleColor.Magenta, value));
		ILogHost sink = FormRegistry.remoteSink;
		if (sink != null)
		{
			string logLine = value;
			sink.AppendEntry(logLine);
		}
	}

	public static void LogError(string value)
	{
		FormRegistry.pendingLines.Enqueue(new ValueTuple<ConsoleColor, string>(ConsoleColor.Green, value));
		ILogHost sink = FormRegistry.remoteSink;
		if (sink != null)
		{
			string logLine = value;
			sink.AppendLine(logLine);
		}
	}

	public static void Ignore(string message)
	{
	}

	public static void WriteTagged(string message, string tag)
	{
		string text = string.Empty;
		// With tag "x" and appendTags true, the console shows the message, then the looked-up
		// text, then "x"; the sink gets the same suffix whatever appendTags is.
		if (tag != string.Empty && FormRegistry.appendTags)
		{
			text = StringTable.Lookup(1354043202) + tag;
		}
		FormRegistry.pendingLines.Enqueue(new ValueTuple<ConsoleColor, string>(ConsoleColor.DarkYellow, message + text));
		ILogHost sink = FormRegistry.remoteSink;
		if (sink != null)
		{
			sink.AppendMessage(message + ((tag != string.Empty) ? (StringTable.Lookup(1354043202) + tag) : string.Empty));
		}
	}

	public static void LogWarning(string value)
	{
		FormRegistry.pendingLines.Enqueue(new ValueTuple<ConsoleColor, string>(ConsoleColor.DarkRed, value));
		ILogHost sink = FormRegistry.remoteSink;
		if (sink != null)
		{
			string logLine = value;
			sink.AppendMessage(logLine);
		}
	}

	public static void LogInfo(string value)
	{
		FormRegistry.pendingLines.Enqueue(new ValueTuple<ConsoleColor, string>(ConsoleColor.Blue, value));
		ILogHost sink = FormRegistry.remoteSink;
		if (sink != null)
		{
			string logLine = value;
			sink.AppendMessage(logLine);
		}
	}

	public static void LogDebugTagged(string message, string tag)
	{
		string text = string.Empty;
		if (tag != string.Empty && FormRegistry.appendTags)
		{
			text = StringTable.Lookup(1354043202) + tag;
		}
		FormRegistry.pendingLines.Enqueue(new ValueTuple<ConsoleColor, string>(ConsoleColor.Yellow, message + text));
		ILogHost sink = FormRegistry.remoteSink;
		if (sink != null)
		{
			sink.AppendMessage(message + ((tag != string.Empty) ? (StringTable.Lookup(1354043202) + tag) : string.Empty));
		}
	}

	public static void LogErrorTagged(string message, string tag)
	{
		string text = string.Empty;
		if (tag != string.Empty && FormRegistry.appendTags)
		{
			text = StringTable.Lookup(1354043202) + tag;
		}
		FormRegistry.pendingLines.Enqueue(new ValueTuple<ConsoleColor, string>(ConsoleColor.Red, message + text));
		ILogHost sink = FormRegistry.remoteSink;
		if (sink != null)
		{
			sink.AppendRtfLine(message + ((tag != string.Empty) ? (StringTable.Lookup(1354043202) + tag) : string.Empty));
		}
	}

	public static void LogPlain(string value)
	{
		FormRegistry.pendingLines.Enqueue(new ValueTuple<ConsoleColor, string>(ConsoleColor.Gray, value));
	}

	public static void LogNotice(string value)
	{
		FormRegistry.pendingLines.Enqueue(new ValueTuple<ConsoleColor, string>(ConsoleColor.Blue, value));
		ILogHost sink = FormRegistry.remoteSink;
		if (sink != null)
		{
			string logLine = value;
			sink.AppendEntry(logLine);
		}
	}

	public static void WriteEntry(ScheduleSettings entry)
	{
		FormRegistry.RefreshIfDue(entry);
		FormRegistry.consoleBuffer.ReadTypedKeys(entry);
		FormRegistry.Flush();
	}

	public static void Flush()
	{
		ConsoleColor foregroundColor = Console.ForegroundColor;
		while (true)
		{
			ValueTuple<ConsoleColor, string> valueTuple;
			// Drains until the queue is empty, so lines queued while the loop runs are also
			// written in this call.
			if (!FormRegistry.pendingLines.TryDequeue(out valueTuple))
			{
				break;
			}
			Console.ForegroundColor = valueTuple.Item1;
			FormRegistry.consoleBuffer.EraseRow(FormRegistry.consoleBuffer.inputLine.Length);
			Console.WriteLine(valueTuple.Item2);
			FormRegistry.consoleBuffer.DrawInputLine();
		}
		// The colour in effect before the flush is restored.
		Console.ForegroundColor = foregroundColor;
	}

	private static void RefreshIfDue(ScheduleSettings entry)
	{
		// The due time advances by one interval per due call, not to now plus the interval, so
		// after a stall every call is due until it passes the clock. At a clock of 1000 ms, the
		// calls due at 0, 330, 660 and 990 ms take four calls.
		if (FormRegistry.nextRefresh <= entry.Timeout())
		{
			FormRegistry.nextRefresh += FormRegistry.refreshInterval;
			// The callback runs only when the width check reports a change, and only if Start set
			// one.
			if (FormRegistry.consoleBuffer.WidthChanged())
			{
				Action<ConsoleBuffer> action = FormRegistry.refreshCallback;
				if (action != null)
				{
					action(FormRegistry.consoleBuffer);
				}
			}
		}
	}
}
