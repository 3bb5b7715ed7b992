using iSpindel_CalroVan;

/// <summary>
/// Binds a command to a gesture made of its parts: a mouse button with modifier keys and a click
/// count, a key with modifier keys, the mouse wheel with modifier keys, or a touch.
/// </summary>
internal static class BindingRegistrar
{
    public static void Register(ChartController controller, ChartMouseButton button, ValueHolder<ItemHolder> command)
    {
        controller.ApplyNotice(new RangeKey(button), command);
    }

    public static void Register(ChartController controller, ChartMouseButton button, ChartModifierKeys flags, ValueHolder<ItemHolder> command)
    {
        controller.ApplyNotice(new RangeKey(button, flags), command);
    }

    public static void Register(ChartController controller, ChartMouseButton button, ChartModifierKeys flags, int clickCount, ValueHolder<ItemHolder> command)
    {
        controller.ApplyNotice(new RangeKey(button, flags, clickCount), command);
    }

    public static void Register(ChartController controller, ChartKey key, ValueHolder<ProviderHolder> command)
    {
        controller.ApplyBfeResult(new ScopeKey(key), command);
    }

    public static void Register(ChartController controller, ChartKey key, ChartModifierKeys flags, ValueHolder<ProviderHolder> command)
    {
        controller.ApplyBfeResult(new ScopeKey(key, flags), command);
    }

    public static void Register(ChartController controller, ValueHolder<IndexHolder> command)
    {
        controller.ApplyBofResult(new ComparableKey(), command);
    }

    public static void Register(ChartController controller, ChartModifierKeys flags, ValueHolder<IndexHolder> command)
    {
        controller.ApplyBofResult(new ComparableKey(flags), command);
    }

    public static void Register(ChartController controller, ValueHolder<ChangeArgs> command)
    {
        controller.ApplyCompletionResult(new TouchGesture(), command);
    }
}
