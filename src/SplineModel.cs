/*
 * Lays out category series on a bottom category axis. Build fills the category names, sums a
 * weight per category and turns those weights into start offsets and rows of band boundaries.
 * Stacking series are grouped by their formatted key, and each key gets one boundary row. Prepare
 * then reads the offsets and term count left by the latest Build to make a working copy of the
 * offsets and NaN-filled matrices. ComputeBoundary and ComputeOffset convert that layout into axis
 * positions. Before any Build, offsets are null and the term count is 0, so Prepare produces null
 * samples and no matrices.
 */
#pragma warning disable CS1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal class SplineModel : Axis
{
    /// <summary>
    /// Names set by hand; UpdateNames fills this with "1", "2", … only while it is empty and no
    /// items source is set.
    /// </summary>
    private readonly List<string> names = new List<string>();
    /// <summary>
    /// Rebuilt from the items source on every UpdateNames call.
    /// </summary>
    private readonly List<string> sourceNames = new List<string>();
    private double[] samples = null;
    private double[,] forward = null;
    private double[,] backward = null;

    private double[,] xErrors = null;
    private double[,] yErrors = null;
    private int termCount = 0;
    private double maxWeight = 0;
    private double smoothing = 1;
    private bool normalized = false;
    private IEnumerable source = null;
    private string label = null;
    private double[] offsets = null;
    private Dictionary<string, int> termIndex = null;
    private double[,] boundaries = null;
    private double[] weights = null;

    /// <summary>
    /// Category axis at the bottom with no padding and one tick per category; smoothing 1 makes the
    /// widest category half a unit wide (see Build).
    /// </summary>
    public SplineModel()
    {
        SetKind(AxisKind.Category);
        SetPosition(AxisPosition.Bottom);
        SetMinimumPadding(0);
        SetMaximumPadding(0);
        SetMajorStep(1);
        SetSmoothing(1);
    }

    public double GetSmoothing() => smoothing;

    public void SetSmoothing(double value) => smoothing = value;

    public bool IsNormalized() => normalized;

    public void SetNormalized(bool value) => normalized = value;

    public IEnumerable GetItemsSource() => source;

    public void SetItemsSource(IEnumerable value) => source = value;

    public string GetLabel() => label;

    public void SetLabel(string value) => label = value;

    public List<string> GetNameList() => names;

    /// <summary>
    /// An items source takes priority, so hand-set names are ignored while one is assigned.
    /// </summary>
    public List<string> GetActiveNames()
    {
        if (GetItemsSource() != null) return sourceNames;
        return names;
    }

    private double[] GetOffsets() => offsets;
    private void SetOffsets(double[] value) => offsets = value;

    private Dictionary<string, int> GetTermIndex() => termIndex;
    private void SetTermIndex(Dictionary<string, int> value) => termIndex = value;

    private double[,] GetBoundaries() => boundaries;
    private void SetBoundaries(double[,] value) => boundaries = value;

    private double[] GetWeights() => weights;
    private void SetWeights(double[] value) => weights = value;

    public double GetMaxWeight() => maxWeight;

    /// <summary>
    /// Centre of band dotNo in category x, shifted left by half of yValue: rows 0.3 and 0.5 in
    /// category 2 with yValue 0.2 give 1.5 + (0.8 - 0.2) * 0.5 = 1.8. Boundaries are indexed [row,
    /// category].
    /// </summary>
    public double ComputeBoundary(int x, int dotNo, double yValue)
    {
        var fromERR = GetBoundaries()[dotNo, x];
        var toERR = GetBoundaries()[dotNo + 1, x];
        return x - 0.5 + (toERR + fromERR - yValue) * 0.5;
    }

    /// <summary>
    /// After Build, the offset holds the start point plus every stacked band added for that
    /// category, so this is the right edge of the stack in axis units.
    /// </summary>
    public double ComputeOffset(int dotNo)
    {
        return dotNo - 0.5 + GetOffsets()[dotNo];
    }

    /// <summary>
    /// Minor values are always cleared. When not normalized, the attributes become the absolute
    /// major values plus one entry one above the last, e.g. values -1, 0, 1 give 1, 0, 1, 2.
    /// </summary>
    public override void GetTickValues(out IList<double> values, out IList<double> attributes, out IList<double> dif)
    {
        base.GetTickValues(out values, out attributes, out dif);
        dif.Clear();
        if (!IsNormalized())
        {
            var absolute = new List<double>(values.Count);
            absolute.AddRange(values.Select(v => Math.Abs(v)));
            if (absolute.Count > 0) absolute.Add(absolute[absolute.Count - 1] + 1);
            attributes = absolute;
        }
    }

    public override object FormatValue(double value)
    {
        return Format(value);
    }

    /// <summary>
    /// Samples are a copy of the offsets made in Prepare, so AddSample never changes the offsets
    /// that ComputeOffset reads.
    /// </summary>
    public double GetSampleValue(int bC)
    {
        return samples[bC];
    }

    public void AddSample(int bC, double value)
    {
        samples[bC] += value;
    }

    /// <summary>
    /// Entries stay NaN until set; the matrices are [term, category] and exist only after a Prepare
    /// with a nonzero term count.
    /// </summary>
    public double GetEntry(int sub, int dot, bool isYErr)
    {
        return isYErr ? yErrors[sub, dot] : xErrors[sub, dot];
    }

    public void SetEntry(int sub, int dot, bool isYErr, double value)
    {
        if (isYErr) yErrors[sub, dot] = value; else xErrors[sub, dot] = value;
    }

    public double GetForward(int variantNo, int dotNo)
    {
        return forward[variantNo, dotNo];
    }

    public void SetForward(int variantNo, int dotNo, double value)
    {
        forward[variantNo, dotNo] = value;
    }

    public double GetBackward(int variantNo, int dotNo)
    {
        return backward[variantNo, dotNo];
    }

    public void SetBackward(int variantNo, int dotNo, double value)
    {
        backward[variantNo, dotNo] = value;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a key that no stacking series produced in the last Build.
    /// </summary>
    public int GetTermPosition(string variant)
    {
        return GetTermIndex()[variant];
    }

    /// <summary>
    /// Each category takes one unit centred on its index: 3 names give -0.5 to 2.5, and no names
    /// give -0.5 to 0.5. The major step is forced back to 1 after the base pass.
    /// </summary>
    internal override void ApplyBounds()
    {
        Include(-.5);
        var list = GetActiveNames();
        if (list.Count > 0) Include(list.Count - 1 + .5);
        else Include(+.5);
        base.ApplyBounds();
        SetActualMajorStep(1);
    }

    internal override void Build(ImageCodecBase[] bC)
    {
        base.Build(bC);
        // Names must be current before the category count below is read.
        UpdateNames(bC);
        var dotNames = GetActiveNames();
        // With no categories, the layout is cleared and the maximum weight becomes NaN.
        if (dotNames.Count == 0)
        {
            SetWeights(null);
            maxWeight = double.NaN;
            SetOffsets(null);
            SetBoundaries(null);
            SetTermIndex(null);
            return;
        }

        SetWeights(new double[dotNames.Count]);
        // Series that accept this axis and are category series.
        var plots = bC
            .Where(p => p.TryReadChunk(this))
            .ToList()
            .OfType<CategorySeriesBase>()
            .ToList();
        // Stacking series: VariantSeries with AutoRange on.
        var plotNames = plots
            .OfType<VariantSeries>()
            .Where(v => v.AutoRange())
            .ToList();
        var selectedVariants = plotNames
            .Select(v => v.Format())
            .Distinct()
            .ToList();
        // Sorted before the rows below are filled, so the boundary rows and the term positions
        // follow the same order.
        selectedVariants.Sort();

        var yMaxia = new Dictionary<int, double>();
        for (var i = 0; i < selectedVariants.Count; ++i)
        {
            // Largest weight among the stacking series with this key; the appended zero makes an
            // empty or all-negative group give 0, e.g. weights 0.4 and 0.7 give 0.7.
            var yMax = plotNames
                .Where(v => v.Format() == selectedVariants[i])
                .Select(v => v.GetWeight())
                .Concat(new double[1])
                .Max();
            for (var dot = 0; dot < dotNames.Count; ++dot)
            {
                // The position counter runs across the items of all stacking series in sequence,
                // and the test does not depend on the key. So each key's largest weight is added
                // to every category that has any stacking item.
                var position = 0;
                if (plotNames
                    .SelectMany(v => v.GetItems())
                    .Any(piece => piece.ResolveIndex(position++) == dot))
                    GetWeights()[dot] += yMax;
            }

            yMaxia[i] = yMax;
        }

        // Every other category series, including VariantSeries with AutoRange off.
        var counterSpans = plots
            .Where(p => !(p is VariantSeries stacked && stacked.AutoRange()))
            .ToList();
        foreach (var span in counterSpans)
        {
            for (var dot = 0; dot < dotNames.Count; ++dot)
            {
                var position = 0;
                // Each series that does not stack adds its weight once for every item that resolves to this
                // category.
                var tally = span.GetItems().Count(piece => piece.ResolveIndex(position++) == dot);
                GetWeights()[dot] += span.GetWeight() * tally;
            }
        }

        maxWeight = GetWeights().Max();
        SetOffsets(new double[dotNames.Count]);
        SetBoundaries(new double[selectedVariants.Count + 1, dotNames.Count]);
        // Scale making the widest category 0.5 / (1 + smoothing) wide. The start offset centres
        // each category's scaled weight on 0.5: smoothing 1 and maxWeight 2 give xk 0.125, so
        // weight 2 starts at 0.25 and weight 1 at 0.375.
        var xk = 0.5 / (1 + GetSmoothing()) / maxWeight;
        for (var dot = 0; dot < dotNames.Count; dot++)
            GetOffsets()[dot] = 0.5 - GetWeights()[dot] * xk;
        // Row r receives the offset after r bands and the last row the end of the stack: start
        // 0.25 with key maxima 0.7 and 0.3 (smoothing 1, maxWeight 2) gives 0.25, 0.425, 0.5.
        // Categories with no stacking item keep zero boundaries.
        for (var row = 0; row <= selectedVariants.Count; row++)
        for (var dot = 0; dot < dotNames.Count; dot++)
        {
            var position = 0;
            if (!plotNames
                .SelectMany(v => v.GetItems())
                .All(piece => piece.ResolveIndex(position++) != dot))
            {
                GetBoundaries()[row, dot] = GetOffsets()[dot];
                if (row < selectedVariants.Count)
                {
                    var yM = yMaxia[row] / (1 + GetSmoothing()) / maxWeight;
                    GetOffsets()[dot] += yM;
                }
            }
        }

        // Maps each sorted key to its boundary row and matrix row.
        SetTermIndex(new Dictionary<string, int>());
        for (var i = 0; i < selectedVariants.Count; ++i) GetTermIndex().Add(selectedVariants[i], i);

        termCount = selectedVariants.Count;
    }

    protected internal override void Prepare()
    {
        base.Prepare();
        // Working copy of the offsets; it is null when Build produced none.
        samples = GetOffsets()?.ToArray();
        var dotNames = GetActiveNames();
        if (termCount > 0)
        {
            xErrors = new double[termCount, dotNames.Count];
            NumericArrays.FillMatrix(xErrors, double.NaN);
            yErrors = new double[termCount, dotNames.Count];
            NumericArrays.FillMatrix(yErrors, double.NaN);
            forward = new double[termCount, dotNames.Count];
            NumericArrays.FillMatrix(forward, double.NaN);
            backward = new double[termCount, dotNames.Count];
            NumericArrays.FillMatrix(backward, double.NaN);
        }
        else
        {
            xErrors = null;
            yErrors = null;
            forward = null;
            backward = null;
        }
    }

    /// <summary>
    /// Truncates toward zero, so 1.9 shows name 1 and -0.5 shows name 0. Anything outside the list
    /// gives null.
    /// </summary>
    protected override string FormatDouble(double value)
    {
        var intValue = (int) value;
        var names = GetActiveNames();
        if (intValue >= 0 && intValue < names.Count)
            return names[intValue];

        return null;
    }

    /// <summary>
    /// With no items source, names are only generated while the list is empty, growing it to the
    /// largest item count among accepted category series.
    /// </summary>
    private void UpdateNames(IEnumerable<ImageCodecBase> bC)
    {
        if (GetItemsSource() != null)
        {
            sourceNames.Clear();
            sourceNames.AddRange(FormatHelpers.Join(GetItemsSource(), GetLabel(),
                GetStringFormat(), GetCulture()));
        }
        else if (GetNameList().Count == 0)
        {
            foreach (var plot in bC)
            {
                if (!plot.TryReadChunk(this)) continue;

                if (plot is CategorySeriesBase variants)
                {
                    while (GetNameList().Count < variants.GetItems().Count)
                        GetNameList().Add((GetNameList().Count + 1).ToString(CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
