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
        BindingRegistrar.Register(this, ColorSource.Source15, ActionRegistry.GetBfeBindingOne());
        BindingRegistrar.Register(this, ColorSource.Source17, ChartModifierKeys.ControlAlt, ActionRegistry.GetBfeBindingThree());
        BindingRegistrar.Register(this, ColorSource.Source32, ChartModifierKeys.ControlAlt, ActionRegistry.GetBfeBindingTwo());
        BindingRegistrar.Register(this, ColorSource.Source7, ActionRegistry.GetBfeBindingOne());
        // Besides the per-key entries, this sets the fallback binding that is used when a key has
        // no entry of its own.
        SetBinding(new DefaultBindingKey(), ActionRegistry.GetBfeBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Right, ActionRegistry.GetTickBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.Alt, ActionRegistry.GetTickBindingOne());
        BindingRegistrar.Register(this, ColorSource.Source11, ActionRegistry.GetBfeBindingFour());
        BindingRegistrar.Register(this, ColorSource.Source12, ActionRegistry.GetBfeBindingFive());
        BindingRegistrar.Register(this, ColorSource.Source9, ActionRegistry.GetBfeBindingSix());
        BindingRegistrar.Register(this, ColorSource.Source10, ActionRegistry.GetBfeBindingSeven());
        BindingRegistrar.Register(this, ColorSource.Source11, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingEight());
        BindingRegistrar.Register(this, ColorSource.Source12, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingNine());
        BindingRegistrar.Register(this, ColorSource.Source9, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingTen());
        BindingRegistrar.Register(this, ColorSource.Source10, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingEleven());
        BindingRegistrar.Register(this, ActionRegistry.GetMarkBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ActionRegistry.GetTickBindingFour());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.Control, ActionRegistry.GetTickBindingThree());
        BindingRegistrar.Register(this, ChartMouseButton.Left, ChartModifierKeys.Shift, ActionRegistry.GetTickBindingFive());
        BindingRegistrar.Register(this, ActionRegistry.GetMarkBindingTwo());
        BindingRegistrar.Register(this, ChartMouseButton.XButton1, ActionRegistry.GetActBindingFive());
        BindingRegistrar.Register(this, ChartMouseButton.XButton2, ActionRegistry.GetActBindingSix());
        BindingRegistrar.Register(this, ActionRegistry.GetBarBindingOne());
        BindingRegistrar.Register(this, ChartModifierKeys.Control, ActionRegistry.GetBarBindingTwo());
        BindingRegistrar.Register(this, ColorSource.Source61, ActionRegistry.GetBfeBindingTwelve());
        BindingRegistrar.Register(this, ColorSource.Source62, ActionRegistry.GetBfeBindingThirteen());
        // Sources 13 and 14 share their handlers with sources 61 and 62, both with no level and at
        // ChartModifierKeys.Control.
        BindingRegistrar.Register(this, ColorSource.Source13, ActionRegistry.GetBfeBindingTwelve());
        BindingRegistrar.Register(this, ColorSource.Source14, ActionRegistry.GetBfeBindingThirteen());
        BindingRegistrar.Register(this, ColorSource.Source61, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingFourteen());
        BindingRegistrar.Register(this, ColorSource.Source62, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingFifteen());
        BindingRegistrar.Register(this, ColorSource.Source13, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingFourteen());
        BindingRegistrar.Register(this, ColorSource.Source14, ChartModifierKeys.Control, ActionRegistry.GetBfeBindingFifteen());
    }
}
