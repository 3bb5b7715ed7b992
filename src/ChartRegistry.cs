using iSpindel_CalroVan;

/// <summary>
/// Every binding is registered in the constructor, so a new instance always starts with the
/// complete table. Some keys are registered both with and without a Context2 level, each carrying
/// its own handler.
/// </summary>
internal sealed class ChartRegistry : HandlerRegistryBase, IChartRegistry, ChartController
{
    public ChartRegistry()
    {
        BindingRegistrar.Register(this, ChartMouseButton.Kind2, ActionRegistry.GetTickBindingTwo());
        BindingRegistrar.Register(this, ChartMouseButton.Kind3, Context2.Level1, ActionRegistry.GetTickBindingTwo());
        BindingRegistrar.Register(this, ChartMouseButton.Kind1, Context2.Level3, ActionRegistry.GetTickBindingTwo());
        BindingRegistrar.Register(this, ChartMouseButton.Kind2, Context2.Level0, 2, ActionRegistry.GetActBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Kind3, Context2.Level1, 2, ActionRegistry.GetActBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Kind1, Context2.Level3, 2, ActionRegistry.GetActBindingOne());
        BindingRegistrar.Register(this, ColorSource.Source15, ActionRegistry.GetBfeBindingOne());
        BindingRegistrar.Register(this, ColorSource.Source17, Context2.Level3, ActionRegistry.GetBfeBindingThree());
        BindingRegistrar.Register(this, ColorSource.Source32, Context2.Level3, ActionRegistry.GetBfeBindingTwo());
        BindingRegistrar.Register(this, ColorSource.Source7, ActionRegistry.GetBfeBindingOne());
        // Besides the per-key entries, this sets the fallback binding that is used when a key has
        // no entry of its own.
        SetBinding(new DefaultBindingKey(), ActionRegistry.GetBfeBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Kind3, ActionRegistry.GetTickBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Kind1, Context2.Level2, ActionRegistry.GetTickBindingOne());
        BindingRegistrar.Register(this, ColorSource.Source11, ActionRegistry.GetBfeBindingFour());
        BindingRegistrar.Register(this, ColorSource.Source12, ActionRegistry.GetBfeBindingFive());
        BindingRegistrar.Register(this, ColorSource.Source9, ActionRegistry.GetBfeBindingSix());
        BindingRegistrar.Register(this, ColorSource.Source10, ActionRegistry.GetBfeBindingSeven());
        BindingRegistrar.Register(this, ColorSource.Source11, Context2.Level1, ActionRegistry.GetBfeBindingEight());
        BindingRegistrar.Register(this, ColorSource.Source12, Context2.Level1, ActionRegistry.GetBfeBindingNine());
        BindingRegistrar.Register(this, ColorSource.Source9, Context2.Level1, ActionRegistry.GetBfeBindingTen());
        BindingRegistrar.Register(this, ColorSource.Source10, Context2.Level1, ActionRegistry.GetBfeBindingEleven());
        BindingRegistrar.Register(this, ActionRegistry.GetMarkBindingOne());
        BindingRegistrar.Register(this, ChartMouseButton.Kind1, ActionRegistry.GetTickBindingFour());
        BindingRegistrar.Register(this, ChartMouseButton.Kind1, Context2.Level1, ActionRegistry.GetTickBindingThree());
        BindingRegistrar.Register(this, ChartMouseButton.Kind1, Context2.Level4, ActionRegistry.GetTickBindingFive());
        BindingRegistrar.Register(this, ActionRegistry.GetMarkBindingTwo());
        BindingRegistrar.Register(this, ChartMouseButton.Kind4, ActionRegistry.GetActBindingFive());
        BindingRegistrar.Register(this, ChartMouseButton.Kind5, ActionRegistry.GetActBindingSix());
        BindingRegistrar.Register(this, ActionRegistry.GetBarBindingOne());
        BindingRegistrar.Register(this, Context2.Level1, ActionRegistry.GetBarBindingTwo());
        BindingRegistrar.Register(this, ColorSource.Source61, ActionRegistry.GetBfeBindingTwelve());
        BindingRegistrar.Register(this, ColorSource.Source62, ActionRegistry.GetBfeBindingThirteen());
        // Sources 13 and 14 share their handlers with sources 61 and 62, both with no level and at
        // Context2.Level1.
        BindingRegistrar.Register(this, ColorSource.Source13, ActionRegistry.GetBfeBindingTwelve());
        BindingRegistrar.Register(this, ColorSource.Source14, ActionRegistry.GetBfeBindingThirteen());
        BindingRegistrar.Register(this, ColorSource.Source61, Context2.Level1, ActionRegistry.GetBfeBindingFourteen());
        BindingRegistrar.Register(this, ColorSource.Source62, Context2.Level1, ActionRegistry.GetBfeBindingFifteen());
        BindingRegistrar.Register(this, ColorSource.Source13, Context2.Level1, ActionRegistry.GetBfeBindingFourteen());
        BindingRegistrar.Register(this, ColorSource.Source14, Context2.Level1, ActionRegistry.GetBfeBindingFifteen());
    }
}
