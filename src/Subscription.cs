/*
 * Holds a labelled, tagged command handler and runs it only for senders that meet its access
 * filter, passing it the argument string parsed into a SpecList.
 */
using System;

internal sealed class Subscription
{
    public string Label;

    private Action<CommandSender, SpecList> handler;

    public AccessLevel Filter;

    public string Tag;

    public Subscription(string text, AccessLevel filter, Action<CommandSender, SpecList> handler, string tag)
    {
        Label = text;
        this.handler = handler;
        Filter = filter;
        Tag = tag;
    }

    public void Dispatch(CommandSender ws, string arguments)
    {
        if (!ws.HasLevel(Filter))
        {
            // A sender that fails HasLevel gets a fixed reply and the handler is skipped. A null
            // handler makes dispatch do nothing.
            ws.Reply(StringTable.Lookup(1354053407));
        }
        else if (handler != null)
        {
            SpecList parsedArguments = new SpecList();
            parsedArguments.Parse(arguments);
            handler(ws, parsedArguments);
        }
    }
}
