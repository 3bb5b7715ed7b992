/// <summary>
/// Whoever sends a console command to TextUnescaper: named, holding an access level, and answered
/// with text.
/// </summary>
internal interface CommandSender
{
    string GetName();

    bool HasLevel(AccessLevel level);

    void Reply(string text);
}
