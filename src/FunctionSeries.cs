/// <summary>
/// Builds a series by sampling from start in steps of step; the half-step margin keeps end despite
/// rounding, so 0 to 1 by 0.25 gives five points. The second constructor plots functionX against
/// functionY.
/// </summary>
internal sealed class FunctionSeries : global::ChartSeries2 {
    public FunctionSeries(global::System.Func<double, double> function, double start, double end, double step, string title = null) {
        this.SetLabel(title);
        double num = start;
        while (num <= end + step * 0.5) {
            this.GetPoints().Add(new DoublePoint(num, function(num)));
            num += step;
        }
    }

    public FunctionSeries(global::System.Func<double, double> functionX, global::System.Func<double, double> functionY, double start, double end, double step, string title = null) {
        this.SetLabel(title);
        double num = start;
        while (num <= end + step * 0.5) {
            this.GetPoints().Add(new DoublePoint(functionX(num), functionY(num)));
            num += step;
        }
    }
}
