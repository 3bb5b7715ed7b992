/*
 * Keeps one replaceable factory or service object for each of thirteen docking roles built on the
 * WinFormsUI docking library, each reached through a Get/Set pair over a private field. Only the
 * pane and layout getters fill in a default when their field is null, each backed by the built-in
 * factory of a new DockPanelExtender. Every other getter returns null until its setter is called.
 * Setting the pane or layout factory to null therefore never leaves it empty, because the next get
 * builds a fresh default. The nested interfaces declare what a replacement must create, and the
 * two private classes implement the pane and layout defaults.
 */
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

public sealed partial class DockingComponents
{
    /// <summary>
    /// Each field starts null, and only the setters and the two lazy defaults for panes and layouts
    /// ever assign them.
    /// </summary>
    private IPaneFactory paneFactory;
    private IRegionFactory regionFactory;
    private ICaptionFactory captionFactory;
    private ILayoutFactory layoutFactory;
    private IFloatingFactory floatingFactory;
    private IShapeFactory shapeFactory;
    private IWindowFactory windowFactory;
    private ITabFactory tabFactory;
    private IHitTester hitTester;
    private IDockPlacer dockPlacer;
    private IDropTargetFactory dropTargetFactory;
    private IThemeProvider themeProvider;
    private INodeResolver nodeResolver;

    public IPaneFactory GetPaneFactory()
    {
        // Lazy default: the first call with no factory set creates a DefaultPaneFactory and stores
        // it. Later calls return that same instance until SetPaneFactory replaces it.
        if (paneFactory == null)
        {
            paneFactory = new DefaultPaneFactory();
        }
        return paneFactory;
    }

    /// <summary>
    /// Null is accepted, and then the next GetPaneFactory call creates a new default.
    /// </summary>
    public void SetPaneFactory(IPaneFactory value)
    {
        paneFactory = value;
    }

    /// <summary>
    /// Unlike panes and layouts, this getter has no default and returns null until SetRegionFactory
    /// has stored a value.
    /// </summary>
    public IRegionFactory GetRegionFactory()
    {
        return regionFactory;
    }

    public void SetRegionFactory(IRegionFactory value)
    {
        regionFactory = value;
    }

    public ICaptionFactory GetCaptionFactory()
    {
        return captionFactory;
    }

    public void SetCaptionFactory(ICaptionFactory value)
    {
        captionFactory = value;
    }

    public ILayoutFactory GetLayoutFactory()
    {
        // Same lazy pattern as GetPaneFactory, but it creates and keeps a DefaultLayoutFactory.
        if (layoutFactory == null)
        {
            layoutFactory = new DefaultLayoutFactory();
        }
        return layoutFactory;
    }

    public void SetLayoutFactory(ILayoutFactory value)
    {
        layoutFactory = value;
    }

    public IFloatingFactory GetFloatingFactory()
    {
        return floatingFactory;
    }

    public void SetFloatingFactory(IFloatingFactory value)
    {
        floatingFactory = value;
    }

    public IShapeFactory GetShapeFactory()
    {
        return shapeFactory;
    }

    public void SetShapeFactory(IShapeFactory value)
    {
        shapeFactory = value;
    }

    public IWindowFactory GetWindowFactory()
    {
        return windowFactory;
    }

    public void SetWindowFactory(IWindowFactory value)
    {
        windowFactory = value;
    }

    public ITabFactory GetTabFactory()
    {
        return tabFactory;
    }

    public void SetTabFactory(ITabFactory value)
    {
        // Passing the reference that is already stored returns before assigning, so the field ends
        // up the same either way.
        if (tabFactory == value)
        {
            return;
        }
        tabFactory = value;
    }

    public IHitTester GetHitTester()
    {
        return hitTester;
    }

    public void SetHitTester(IHitTester value)
    {
        // Same early return as SetTabFactory when the reference is unchanged.
        if (hitTester == value)
        {
            return;
        }
        hitTester = value;
    }

    public IDockPlacer GetDockPlacer()
    {
        return dockPlacer;
    }

    public void SetDockPlacer(IDockPlacer value)
    {
        dockPlacer = value;
    }

    public IDropTargetFactory GetDropTargetFactory()
    {
        return dropTargetFactory;
    }

    public void SetDropTargetFactory(IDropTargetFactory value)
    {
        dropTargetFactory = value;
    }

    public IThemeProvider GetThemeProvider()
    {
        return themeProvider;
    }

    public void SetThemeProvider(IThemeProvider value)
    {
        themeProvider = value;
    }

    public INodeResolver GetNodeResolver()
    {
        return nodeResolver;
    }

    public void SetNodeResolver(INodeResolver value)
    {
        nodeResolver = value;
    }

    /// <summary>
    /// The four overloads match the library's pane factory calls. They place a pane by dock state,
    /// inside a given ContentPane, beside a previous pane at an alignment and proportion, or within
    /// explicit bounds. The show argument decides whether the new pane is shown.
    /// </summary>
    public interface IPaneFactory
    {
        DockPane CreatePane(IDockContent document, DockState state, bool show);
        DockPane CreatePane(IDockContent document, ContentPane pane, bool show);
        DockPane CreatePane(IDockContent document, DockPane previous, DockAlignment alignment, double proportion, bool show);
        DockPane CreatePane(IDockContent document, Rectangle bounds, bool show);
    }

    /// <summary>
    /// Both overloads build the ContentPane that holds a pane, and the second one also passes
    /// explicit bounds.
    /// </summary>
    public interface ILayoutFactory
    {
        ContentPane BuildLayout(DockPanel area, DockPane panel);
        ContentPane BuildLayout(DockPanel area, DockPane panel, Rectangle bounds);
    }

    public interface ITabFactory
    {
        AutoHidePanel BuildTabStrip(DockPanel area);
    }

    public interface IHitTester
    {
        DockPanel.AutoHideWindowControl HitTest(DockPanel area);
    }

    public interface INodeResolver
    {
        DockPanel.DockDragHandler.DockIndicator ResolveNode(DockPanel.DockDragHandler node);
    }

    public interface IThemeProvider
    {
        DockOutlineBase CreateTheme();
    }

    public interface IShapeFactory
    {
        DockPaneCaptionBase CreateShape(DockPane panel);
    }

    public interface IRegionFactory
    {
        DockPane.SplitterControlBase GetRegion(DockPane panel);
    }

    public interface IFloatingFactory
    {
        FloatWindow CreateFloatWindow(DockPanel area, DockState state);
    }

    public interface IWindowFactory
    {
        DockPaneStripBase CreateWindow(DockPane panel);
    }

    public interface IDockPlacer
    {
        DockPanel.IPaneIndicator PlaceDock(ThemedToolStripComponent component);
    }

    public interface IDropTargetFactory
    {
        DockPanel.IPanelIndicator CreateDropTarget(DockStyle style, ThemedToolStripComponent component);
    }

    public interface ICaptionFactory
    {
        CaptionBar2 CreateCaption(ISplitterHost host);
    }

    /// <summary>
    /// The panes the package itself makes when no pane factory is set.
    /// </summary>
    private sealed class DefaultPaneFactory : IPaneFactory
    {
        /// <summary>
        /// Captures the pane factory of a new DockPanelExtender once per default instance. Each
        /// overload passes its arguments on unchanged.
        /// </summary>
        private readonly DockPanelExtender.IDockPaneFactory panes = new DockPanelExtender().DockPaneFactory;

        public DockPane CreatePane(IDockContent document, DockState state, bool show)
        {
            return panes.CreateDockPane(document, state, show);
        }

        public DockPane CreatePane(IDockContent document, ContentPane pane, bool show)
        {
            return panes.CreateDockPane(document, pane, show);
        }

        public DockPane CreatePane(IDockContent document, DockPane previous, DockAlignment alignment, double proportion, bool show)
        {
            return panes.CreateDockPane(document, previous, alignment, proportion, show);
        }

        public DockPane CreatePane(IDockContent document, Rectangle bounds, bool show)
        {
            return panes.CreateDockPane(document, bounds, show);
        }
    }

    /// <summary>
    /// The floating windows the package itself makes when no layout factory is set.
    /// </summary>
    private sealed class DefaultLayoutFactory : ILayoutFactory
    {
        /// <summary>
        /// Captures the float window factory of a new DockPanelExtender at construction. Both
        /// BuildLayout overloads delegate to it.
        /// </summary>
        private readonly DockPanelExtender.IFloatWindowFactory windows = new DockPanelExtender().FloatWindowFactory;

        public ContentPane BuildLayout(DockPanel area, DockPane panel)
        {
            return windows.CreateFloatWindow(area, panel);
        }

        /// <summary>
        /// Same as the two-argument overload, except that the bounds are passed on so the float
        /// window is created at that rectangle.
        /// </summary>
        public ContentPane BuildLayout(DockPanel area, DockPane panel, Rectangle bounds)
        {
            return windows.CreateFloatWindow(area, panel, bounds);
        }
    }
}
