/*
 * Keeps the latest 1000 formatted log lines in memory. One lock guards every read and write of the
 * queue, so threads never see it half-changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

internal sealed class MessageLog : LogSinkBase
{
    private readonly Queue<string> messages;
    private readonly object syncRoot;
    private TraceLevel traceLevel;

    public MessageLog()
    {
        Level(TraceLevel.Verbose);
        messages = new Queue<string>();
        syncRoot = new object();
    }

    public TraceLevel Level() => traceLevel;

    public void Level(TraceLevel level)
    {
        traceLevel = level;
    }

    /// <summary>
    /// Each line holds the local time in round-trip format, the level name and the message,
    /// separated by spaces. When 1000 lines are already held, the oldest is dropped before the new
    /// one is queued.
    /// </summary>
    public void Write(TraceLevel level, string message, Exception exception)
    {
        var now = DateTime.Now.ToString("O", CultureInfo.InvariantCulture);
        var sb = new StringBuilder(now);

        sb.Append(' ').Append(level.ToString("F"));
        sb.Append(' ').Append(message);

        var fullMessage = sb.ToString();

        lock (syncRoot)
        {
            if (messages.Count >= 1000)
            {
                messages.Dequeue();
            }

            messages.Enqueue(fullMessage);
        }
    }

    public IEnumerable<string> Messages()
    {
        lock (syncRoot)
        {
            // Returns a copied array, so callers can enumerate it after the lock is released.
            return messages.ToArray();
        }
    }

    public override string ToString()
    {
        lock (syncRoot)
        {
            var sb = new StringBuilder();

            foreach (var msg in messages)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }

                sb.Append(msg);
            }

            var value = sb.ToString();

            return value;
        }
    }
}
