using System;

/// <summary>
/// The console's input line. Log output is written over it and it is drawn again below; typed keys
/// are collected in it until Enter hands the line to the input handler.
/// </summary>
internal sealed class ConsoleBuffer
{
	public string keu = string.Empty;

	private Action<string> inputHandler;

	private int windowWidth;

	/// <summary>
	/// Erases count characters of the current row and puts the cursor at its start.
	/// </summary>
	public void kev(int count)
	{
		Console.CursorLeft = 0;
		Console.Write(new string(' ', count));
		Console.CursorLeft = 0;
	}

	public void kev(Action<string> handler)
	{
		inputHandler = handler;
	}

	public void rcv()
	{
		Console.Write(keu);
	}

	/// <summary>
	/// Takes the keys typed since the last entry.
	/// </summary>
	public void kev(ScheduleSettings entry)
	{
		while (Console.KeyAvailable)
		{
			ConsoleKeyInfo key = Console.ReadKey(true);
			kev(keu.Length);
			if (key.Key == ConsoleKey.Enter)
			{
				string line = keu;
				keu = string.Empty;
				inputHandler?.Invoke(line);
			}
			else if (key.Key == ConsoleKey.Backspace)
			{
				keu = keu.Substring(0, Math.Max(0, keu.Length - 1));
			}
			else if (!char.IsControl(key.KeyChar))
			{
				keu += key.KeyChar;
			}
			rcv();
		}
	}

	/// <summary>
	/// True when the console's width changed since the last call, so the screen must be drawn again.
	/// </summary>
	public bool kev()
	{
		int width = Console.WindowWidth;
		bool changed = width != windowWidth;
		windowWidth = width;
		return changed;
	}
}
