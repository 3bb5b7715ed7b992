using System.Collections.Generic;

/// <summary>
/// Base of the polar axes' renderers: it holds the render context and the model, and each Render
/// takes the axis' tick values and makes the grid pens, a pen being null where its line style is
/// None or its colour transparent.
/// </summary>
internal abstract class RenderableBase
{
    private readonly RenderContext renderContext;
    private readonly Document2 model;
    private IList<double> majorLabelValues;
    private IList<double> majorTickValues;
    private IList<double> minorTickValues;
    private SourceConfig majorPen;
    private SourceConfig minorPen;
    private SourceConfig extraPen;

    protected RenderableBase(RenderContext renderContext, Document2 model)
    {
        this.renderContext = renderContext;
        this.model = model;
    }

    public RenderContext GetRenderContext() => renderContext;

    public Document2 GetModel() => model;

    public IList<double> GetMajorLabelValues() => majorLabelValues;

    public IList<double> GetMajorTickValues() => majorTickValues;

    public IList<double> GetMinorTickValues() => minorTickValues;

    public SourceConfig GetMajorPen() => majorPen;

    public SourceConfig GetMinorPen() => minorPen;

    /// <summary>The pen of the axis' extra grid lines, in its tick line colour.</summary>
    public SourceConfig GetExtraPen() => extraPen;

    public virtual void Render(Element3 axis, int pass)
    {
        axis.GetTickValues(out majorLabelValues, out majorTickValues, out minorTickValues);
        majorPen = SourceConfig.Create(axis.GetMajorGridlineColor(), 1d, axis.GetMajorGridlineStyle(), axis.GetCapStyle());
        minorPen = SourceConfig.Create(axis.GetMinorGridlineColor(), 1d, axis.GetMinorGridlineStyle(), axis.GetCapStyle());
        extraPen = SourceConfig.Create(axis.GetTicklineColor(), 1d, Alignment.Solid, axis.GetCapStyle());
    }
}
