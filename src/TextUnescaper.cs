using System.Collections.Generic;
using System;
internal static class TextUnescaper
{
    /// <summary>
    /// Keys must be lower case, because Find matches keys exactly and callers lower-case the name
    /// first.
    /// </summary>
    private static Dictionary<string, Subscription> commands = new Dictionary<string, Subscription>() {
        {StringTable.Lookup(1354052851), new Subscription(StringTable.Lookup(1354052851), AccessLevel.Admin, ShowHelp, string.Empty) },
        {StringTable.Lookup(1354052838), new Subscription(StringTable.Lookup(1354052838), AccessLevel.Admin, ShowHelp, string.Empty) }
    };

    public static void Register(string name, AccessLevel level, Action<CommandSender, SpecList> action, string description)
    {
        // Dictionary.Add throws ArgumentException when a name is registered twice.
        commands.Add(name.ToLowerInvariant(), new Subscription(name.ToLowerInvariant(), level, action, description));
    }

    public static Subscription Find(string name)
    {
        commands.TryGetValue(name, out Subscription entry);
        return entry;
    }

    public static bool TryExecute(CommandSender sender, string text)
    {
        // Only the first space-separated token names the command. Empty text gives an empty token
        // and returns false.
        string command = text.Split(' ')[0];
        if (command.Length > 0)
        {
            if (IsCommandPrefix(command[0]))
            {
                FormRegistry.LogNotice(sender.GetName() + StringTable.Lookup(1354052830) + text + StringTable.Lookup(1354046236));
                Subscription entry = Find(command.Remove(0, 1).ToLowerInvariant());
                if (entry != null)
                {
                    entry.Dispatch(sender, text);
                    return true;
                }
                else if (sender.HasLevel(AccessLevel.Admin))
                {
                    sender.Reply(text + StringTable.Lookup(1354052812));
                    return true;
                }

            }
        }

        return false;
    }

    public static void ShowHelp(CommandSender sender, SpecList specs)
    {
        Subscription entry = default(Subscription);
        sender.Reply(StringTable.Lookup(1354052789));
        foreach (Subscription item in commands.Values)
        {
            entry = item;
            // Commands with a blank Tag are left out of the listing.
            if (string.IsNullOrWhiteSpace(entry.Tag))
                continue;
            sender.Reply(string.Format(StringTable.Lookup(1354052769), entry.Label, entry.Filter, entry.Tag));
        }
    }

    public static bool IsCommandPrefix(char c)
    {
        switch (c)
        {
            case '!':
                return true;

            case '/':
                return true;

            default:
                return false;
        }
    }

    internal static string Unescape(string v)
    {
        var sb = new System.Text.StringBuilder(v);
        // The loop walks backward, so removing a backslash never shifts characters that are still
        // unvisited. "a\tb" becomes a, tab, b. An unknown letter keeps only the letter, and a
        // trailing backslash is dropped.
        for (var i = sb.Length - 1; i >= 0; i--)
        {
            if (sb[i] == '\\')
            {
                sb.Remove(i, 1);
                if (i < sb.Length)
                    sb[i] = UnescapeChar(sb[i]);
            }
        }
        return sb.ToString();
    }

    internal static char UnescapeChar(char v)
    {
        switch (v)
        {
            case 'a': return '\a';
            case 'b': return '\b';
            case 'f': return '\f';
            case 'n': return '\n';
            case 'r': return '\r';
            case 't': return '\t';
            case 'v': return '\v';

            default:
                return v;
        }
    }

    public static string JoinArgs(string[] args, int count)
    {
        // A count of -1 means every argument is joined.
        if (count ==  -1)
        {
            count = args.Length;
        }
        var sb = new System.Text.StringBuilder();
        for (var i = 0; i < args.Length; i++)
        {
            // Index 0 is always skipped. With count 3, only args[1] and args[2] are joined.
            if (i < count && i != 0)
            {
                sb.Append(StringTable.Lookup(1354052743) + args[i]);
            }
        }
        if (sb.Length > 0 && sb[0] == ' ')
        {
            return sb.Remove(0, 1).ToString();
        }
        return sb.ToString();
    }
}
