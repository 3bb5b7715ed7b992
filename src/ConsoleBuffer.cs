using System;

/// <summary>
/// The console's input line. Log output is written over it and it is drawn again below; typed keys
/// are collected in it until Enter hands the line to the input handler.
/// </summary>
internal sealed class ConsoleBuffer
{
	public string inputLine = string.Empty;

	private Action<string> inputHandler;

	private int windowWidth;

	/// <summary>
	/// Erases count characters of the current row and puts the cursor at its start.
	/// </summary>
	public void EraseRow(int count)
	{
		Console.CursorLeft = 0;
		Console.Write(new string(' ', count));
		Console.CursorLeft = 0;
	}

	public void SetInputHandler(Action<string> handler)
	{
		inputHandler = handler;
	}

	public void DrawInputLine()
	{
		Console.Write(inputLine);
	}

	/// <summary>
	/// Takes the keys typed since the last entry.
	/// </summary>
	public void ReadTypedKeys(ScheduleSettings entry)
	{
		while (Console.KeyAvailable)
		{
			ConsoleKeyInfo key = Console.ReadKey(true);
			EraseRow(inputLine.Length);
			if (key.Key == ConsoleKey.Enter)
			{
				string line = inputLine;
				inputLine = string.Empty;
				inputHandler?.Invoke(line);
			}
			else if (key.Key == ConsoleKey.Backspace)
			{
				inputLine = inputLine.Substring(0, Math.Max(0, inputLine.Length - 1));
			}
			else if (!char.IsControl(key.KeyChar))
			{
				inputLine += key.KeyChar;
			}
			DrawInputLine();
		}
	}

	/// <summary>
	/// True when the console's width changed since the last call, so the screen must be drawn again.
	/// </summary>
	public bool WidthChanged()
	{
		int width = Console.WindowWidth;
		bool changed = width != windowWidth;
		windowWidth = width;
		return changed;
	}
}
