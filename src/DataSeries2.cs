/*
 * Chart series built from a stored DoublePoint list, optionally reshaped into a curve by a model.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class DataSeries2 : ChartSeries3
{
    private readonly List<DoublePoint> points = new List<DoublePoint>();
    private double smoothingFactor;
    private CurveBase model;

    public List<DoublePoint> Points() => points;

    public double SmoothingFactor() => smoothingFactor;

    public void SmoothingFactor(double value) => smoothingFactor = value;

    public CurveBase Model() => model;

    public void Model(CurveBase value) => model = value;

    protected override IList<Point2D> CreatePoints()
    {
        var convertedPoints = Points().Select(CreateBoundsFromRect).ToList();

        // With a model set, the converted points are simplified using SmoothingFactor and then
        // handed to the model to build the curve. Without a model, the plain converted list is
        // returned.
        if (Model() != null)
        {
            var transformedPoints = Geometry.Simplify(convertedPoints, SmoothingFactor());

            return Model().BuildCurve(transformedPoints, false, 0.25);
        }

        return Points().Select(CreateBoundsFromRect).ToList();
    }
}
