/// <summary>
/// One binding of the controller: a gesture and the command it runs.
/// </summary>
internal sealed class GestureBinding
{
    private readonly EquatableBase key;
    private readonly IHandlerBinding command;

    public GestureBinding(EquatableBase key, IHandlerBinding command)
    {
        this.key = key;
        this.command = command;
    }

    public EquatableBase Key()
    {
        return key;
    }

    /// <summary>The command bound to the gesture.</summary>
    public IHandlerBinding Command()
    {
        return command;
    }
}
