/// <summary>
/// Receives FormRegistry's log lines; LogForm shows them. It is called from any thread.
/// </summary>
public interface ILogHost
{
    void AppendRtfLine(string message);

    void AppendMessage(string message);

    void AppendEntry(string message);

    void AppendLine(string str);
}
