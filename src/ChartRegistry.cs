using iSpindel_CalroVan;

/// <summary>
/// Every binding is registered in the constructor, so a new instance always starts with the
/// complete table. Some keys are registered both with and without modifier keys, each carrying
/// its own handler.
/// </summary>
internal sealed class ChartRegistry : HandlerRegistryBase, IChartRegistry, ChartController
{
    public ChartRegistry()
    {
        BindingRegistrar.Register(this, ChartMouseButton.Middle, ActionRegistry.GetTickBindingTwo());
        BindingRegistrar.Register(this, ChartMouseButton.Right, ChartModifierKeys.Control, ActionRegistry.GetTickBindingTwo());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.ControlAlt, ActionRegistry.GetTickBindingTwo());
        BindingRegistrar.Register(this, ChartMouseButton.Middle, ChartModifierKeys.None, 2, ActionRegistry.GetActBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Right, ChartModifierKeys.Control, 2, ActionRegistry.GetActBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.ControlAlt, 2, ActionRegistry.GetActBindingOne());
        BindingRegistrar.Register(this, ChartKey.A, ActionRegistry.GetBfeBindingOne());
        BindingRegistrar.Register(this, ChartKey.C, ChartModifierKeys.ControlAlt, ActionRegistry.GetBfeBindingThree());
        BindingRegistrar.Register(this, ChartKey.R, ChartModifierKeys.ControlAlt, ActionRegistry.GetBfeBindingTwo());
        BindingRegistrar.Register(this, ChartKey.Home, ActionRegistry.GetBfeBindingOne());
        // Besides the per-key entries, this sets the fallback binding that is used when a key has
        // no entry of its own.
        SetBinding(new DefaultBindingKey(), ActionRegistry.GetBfeBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Right, ActionRegistry.GetTickBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.Alt, ActionRegistry.GetTickBindingOne());
        BindingRegistrar.Register(this, ChartKey.Left, ActionRegistry.GetBfeBindingFour());
        BindingRegistrar.Register(this, ChartKey.Right, ActionRegistry.GetBfeBindingFive());
        BindingRegistrar.Register(this, ChartKey.Up, ActionRegistry.GetBfeBindingSix());
        BindingRegistrar.Register(this, ChartKey.Down, ActionRegistry.GetBfeBindingSeven());
        BindingRegistrar.Register(this, ChartKey.Left, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingEight());
        BindingRegistrar.Register(this, ChartKey.Right, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingNine());
        BindingRegistrar.Register(this, ChartKey.Up, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingTen());
        BindingRegistrar.Register(this, ChartKey.Down, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingEleven());
        BindingRegistrar.Register(this, ActionRegistry.GetMarkBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ActionRegistry.GetTickBindingFour());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.Control, ActionRegistry.GetTickBindingThree());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.Shift, ActionRegistry.GetTickBindingFive());
        BindingRegistrar.Register(this, ActionRegistry.GetMarkBindingTwo());
        BindingRegistrar.Register(this, ChartMouseButton.XButton1, ActionRegistry.GetActBindingFive());
        BindingRegistrar.Register(this, ChartMouseButton.XButton2, ActionRegistry.GetActBindingSix());
        BindingRegistrar.Register(this, ActionRegistry.GetBarBindingOne());
        BindingRegistrar.Register(this, ChartModifierKeys.Control, ActionRegistry.GetBarBindingTwo());
        BindingRegistrar.Register(this, ChartKey.Add, ActionRegistry.GetBfeBindingTwelve());
        BindingRegistrar.Register(this, ChartKey.Subtract, ActionRegistry.GetBfeBindingThirteen());
        // PageUp and PageDown share their handlers with Add and Subtract, both with no modifier and with
        // ChartModifierKeys.Control.
        BindingRegistrar.Register(this, ChartKey.PageUp, ActionRegistry.GetBfeBindingTwelve());
        BindingRegistrar.Register(this, ChartKey.PageDown, ActionRegistry.GetBfeBindingThirteen());
        BindingRegistrar.Register(this, ChartKey.Add, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingFourteen());
        BindingRegistrar.Register(this, ChartKey.Subtract, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingFifteen());
        BindingRegistrar.Register(this, ChartKey.PageUp, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingFourteen());
        BindingRegistrar.Register(this, ChartKey.PageDown, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingFifteen());
    }
}
