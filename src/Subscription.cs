using System;

internal sealed class Subscription
{
    public string Label;

    private Action<wu, bhn> handler;

    public yl Filter;

    public string Tag;

    public Subscription(string text, yl filter, Action<wu, bhn> handler, string tag)
    {
        Label = text;
        this.handler = handler;
        Filter = filter;
        Tag = tag;
    }

    public void Dispatch(wu ws, string arguments)
    {
        // The access check runs before anything else; a caller that fails it gets a reply and the
        // handler never runs, even when one is set.
        if (!ws.CanAccess(Filter))
        {
            ws.Reply(StringTable.Lookup(1354053407));
        }
        else if (handler != null)
        {
            // Arguments are parsed fresh for each call, so handlers never share a parsed instance.
            bhn parsedArguments = new bhn();
            parsedArguments.Parse(arguments);
            handler(ws, parsedArguments);
        }
    }
}
