/*
 * Shows a result table as a heat map. The user picks two of four table columns for the X and Y
 * axes and a value column, and each cell holds the average of that value over the rows matching
 * its pair of axis values. The other two columns act as filters on a DataView, and the checked
 * items of the two value lists set the axis categories and the grid size. A separate 4 × 9
 * reference grid shows values stepping away from a centre value. Both plots share one colour
 * range, centre ± tolerance percent. Double-clicking a cell opens a window plotting one recorded
 * frame.
 */
#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OxyPlot.WindowsForms;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;

/// <summary>
/// Heat map of averaged values over two selectable columns of a result table.
/// </summary>
/// <seealso cref="System.Windows.Forms.Form" />
public sealed class ChannelHeatMapForm : Form
{
    /// <summary>
    /// While true, RebuildHeatmap returns at once. The constructor sets it around its default
    /// selections because each assignment raises a change handler. At that point the series and
    /// axes do not exist yet, and the other combo boxes may still have no selection.
    /// </summary>
    private bool suppressUpdate;
    /// <summary>
    /// Used only on double-click, to pick the sampled channels and the time base that scales the
    /// primary trace.
    /// </summary>
    private IPulseDevice device;
    private readonly DataTable table;
    /// <summary>
    /// Filtered view over the table. Every list refill and rebuild iterates it, and its RowFilter
    /// is always the result of BuildRowFilter.
    /// </summary>
    private readonly DataView view;
    private readonly Document2 heatmapModel;
    /// <summary>
    /// Its items source is the xValues list, so clearing and refilling that list in place changes
    /// the axis labels without rebinding.
    /// </summary>
    private readonly SplineModel xAxis;
    private readonly SplineModel yAxis;
    /// <summary>
    /// Both colour axes get the same ramp and the same minimum and maximum from UpdateColorRange.
    /// </summary>
    private readonly ChartAxis heatmapColorAxis;
    private readonly ChartAxis channelColorAxis;
    private readonly HeatMapSeries heatmapSeries;
    /// <summary>
    /// Fixed 4 × 9 reference grid whose cells UpdateHeatValues fills with values stepping from the
    /// centre value.
    /// </summary>
    private readonly HeatMapSeries channelSeries;
    /// <summary>
    /// These two lists must stay the same instances for the life of the form, since the axes are
    /// bound to them; every change uses Clear and Add or AddRange.
    /// </summary>
    private readonly List<string> xValues;
    private readonly List<string> yValues;
    /// <summary>
    /// Indexed by the cell index computed on double-click, not by row id.
    /// </summary>
    private readonly List<SignalFrame> frames;
    /// <summary>
    /// Maps a grid cell (x index, y index) to the id pairs of the rows averaged into it. It is
    /// cleared and refilled on every rebuild.
    /// </summary>
    private readonly Dictionary<Point, int[]> cellIds;
    /// <summary>
    /// Необходимая переменная конструктора.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private PlotView heatmapView;
    private SplitContainer mainSplit;
    private SplitContainer axesSplit;
    private Label xColumnLabel;
    private ComboBox valueColumnComboBox;
    private ComboBox xColumnComboBox;
    private Label valueColumnLabel;
    private Label yColumnLabel;
    private ComboBox yColumnComboBox;
    private SplitContainer listsSplit;
    private ContextMenuStrip xListMenu;
    private ToolStripMenuItem xCheckMenuItem;
    private ToolStripMenuItem xUncheckMenuItem;
    private ContextMenuStrip yListMenu;
    private ToolStripMenuItem yCheckMenuItem;
    private ToolStripMenuItem yUncheckMenuItem;
    private ListView xValueList;
    private ListView yValueList;
    private ColumnHeader xValueColumn;
    private ColumnHeader yValueColumn;
    private TabControl tabs;
    private TabPage axesTab;
    private TabPage colorsTab;
    private TabPage filterTab;
    private NumericUpDown centerValueUpDown;
    private Label centerValueLabel;
    private Label toleranceLabel;
    private NumericUpDown toleranceUpDown;
    private SplitContainer colorsSplit;
    private Panel positiveColorPanel;
    private Label warningColorLabel;
    private Panel negativeColorPanel;
    private Label negativeColorLabel;
    private Label positiveColorLabel;
    private Panel warningColorPanel;
    private PlotView channelView;
    private CheckBox increasingCheckBox;
    private ComboBox fourthFilterComboBox;
    private Label fourthFilterLabel;
    private ComboBox thirdFilterComboBox;
    private Label thirdFilterLabel;
    private ComboBox secondFilterComboBox;
    private Label secondFilterLabel;
    private ComboBox firstFilterComboBox;
    private Label firstFilterLabel;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChannelHeatMapForm"/> class.
    /// </summary>
    /// <param name="centerValue">The nominal value in the middle of the colour range.</param>
    /// <param name="table">The result table.</param>
    /// <param name="device">The device the results were taken with.</param>
    /// <param name="frames">The recorded frames.</param>
    public ChannelHeatMapForm(double centerValue, DataTable table, IPulseDevice device, List<SignalFrame> frames)
    {
        this.table = table;
        this.device = device;
        this.frames = frames;

        // Creates the controls and wires their change handlers, so every SelectedIndex and Value
        // assignment below runs a handler.
        this.InitializeComponent();

        // Must exist before the axis combo boxes are set below, because their handlers set its
        // RowFilter and read its rows.
        this.view = new DataView(this.table);

        // The panels take the stored colours, and the ramp colours are then read back from the
        // panels, so the swatches and the ramps start out equal.
        this.positiveColorPanel.BackColor = AppSettings.PositiveColor;
        this.warningColorPanel.BackColor = AppSettings.WarningColor;
        this.negativeColorPanel.BackColor = AppSettings.NegativeColor;

        // ToArgb returns a signed int. In the default unchecked context, the cast to uint keeps
        // the same 32 bits for FromArgb.
        var positive = ArgbColor.FromArgb((uint)this.positiveColorPanel.BackColor.ToArgb());
        var warning = ArgbColor.FromArgb((uint)this.warningColorPanel.BackColor.ToArgb());
        var negative = ArgbColor.FromArgb((uint)this.negativeColorPanel.BackColor.ToArgb());

        this.xValues = new List<string>();
        this.yValues = new List<string>();
        this.cellIds = new Dictionary<Point, int[]>();

        // Sorted sets give each filter box every distinct value of its column exactly once, in the
        // default string comparer's order.
        var firstValues = new SortedSet<string>();
        var secondValues = new SortedSet<string>();
        var thirdValues = new SortedSet<string>();
        var fourthValues = new SortedSet<string>();

        this.firstFilterComboBox.Items.Clear();
        this.secondFilterComboBox.Items.Clear();
        this.thirdFilterComboBox.Items.Clear();
        this.fourthFilterComboBox.Items.Clear();

        // The same four column names are also the items of both axis combo boxes. That is how
        // BuildRowFilter and the axis handlers tell which filter box an axis uses.
        foreach (DataRow row in this.table.Rows)
        {
            firstValues.Add(row.Field<string>(StringTable.Lookup(1354062755)));
            secondValues.Add(row.Field<string>(StringTable.Lookup(1354062742)));
            thirdValues.Add(row.Field<string>(StringTable.Lookup(1354062735)));
            fourthValues.Add(row.Field<string>(StringTable.Lookup(1354061374)));
        }

        this.firstFilterComboBox.Items.AddRange(firstValues.ToArray());
        this.secondFilterComboBox.Items.AddRange(secondValues.ToArray());
        this.thirdFilterComboBox.Items.AddRange(thirdValues.ToArray());
        this.fourthFilterComboBox.Items.AddRange(fourthValues.ToArray());

        this.suppressUpdate = true;

        // Needs at least one table row, because index 0 of an empty combo box is out of range and
        // throws.
        this.firstFilterComboBox.SelectedIndex = 0;
        this.secondFilterComboBox.SelectedIndex = 0;
        this.thirdFilterComboBox.SelectedIndex = 0;
        this.fourthFilterComboBox.SelectedIndex = 0;
        // X starts on the first column and Y on the second, so the two axes start on different
        // columns. Each assignment fills its value list while rebuilding is still suppressed.
        this.xColumnComboBox.SelectedIndex = 0;
        this.yColumnComboBox.SelectedIndex = 1;
        this.valueColumnComboBox.SelectedIndex = 0;

        // Rebuilding is allowed again from here. The single real rebuild happens at the end of the
        // constructor, once every selection and plot object exists.
        this.suppressUpdate = false;

        var channelModel = new Document2();

        var channelXAxis = new SplineModel();
        channelXAxis.SetKey(StringTable.Lookup(1353975954));
        channelXAxis.SetPosition(AxisPosition.Bottom);
        channelModel.GetAxes().Add(channelXAxis);

        var channelYAxis = new SplineModel();
        channelYAxis.SetKey(StringTable.Lookup(1353975932));
        channelYAxis.SetPosition(AxisPosition.Left);
        channelModel.GetAxes().Add(channelYAxis);

        this.channelColorAxis = new ChartAxis();
        this.channelColorAxis.SetKey(StringTable.Lookup(1353975918));
        // The 256-colour ramp has the stops negative, warning, positive, warning, negative. The
        // middle of the range gets the positive colour and both ends the negative one, so colour
        // shows distance from the centre in either direction.
        this.channelColorAxis.SetItems(ColorMap2.CreateRamp(256, new[] { negative, warning, positive, warning, negative }));
        channelModel.GetAxes().Add(this.channelColorAxis);

        this.channelSeries = new HeatMapSeries();
        this.channelSeries.SetXAxisKey(StringTable.Lookup(1353975954));
        this.channelSeries.SetYAxisKey(StringTable.Lookup(1353975932));
        this.channelSeries.SetColorAxisKey(StringTable.Lookup(1353975918));
        // With interpolation off and rectangle rendering, each cell is drawn as one flat, labelled
        // block.
        this.channelSeries.SetInterpolate(false);
        this.channelSeries.SetLabelFontSize(0.2);
        this.channelSeries.SetLabelFormat(StringTable.Lookup(1353975892));
        this.channelSeries.SetRenderMethod(RenderMethod.Rectangles);
        channelModel.GetSeries().Add(this.channelSeries);

        this.channelSeries.SetX0(0);
        this.channelSeries.SetX1(8);
        this.channelSeries.SetY0(0);
        this.channelSeries.SetY1(8);
        // The grid holds 4 × 9 = 36 cells. The loop below and UpdateHeatValues both fill it with
        // columns outer and rows inner.
        this.channelSeries.SetData(new double[4, 9]);

        // Starts at 1.0 and drops 0.003 per cell, ending at 1.0 − 35 · 0.003 = 0.895.
        // UpdateHeatValues at the end of the constructor overwrites every cell.
        var value = 1.0;

        for (var column = 0; column < 9; column++)
        {
            for (var row = 0; row < 4; row++)
            {
                this.channelSeries.GetData()[row, column] = value;
                value -= 0.003;
            }
        }

        this.channelView.SetModel(channelModel);
        this.channelView.InvalidatePlot(true);

        this.heatmapModel = new Document2();

        this.xAxis = new SplineModel();
        this.xAxis.SetKey(StringTable.Lookup(1353975880));
        this.xAxis.SetItemsSource(this.xValues);
        this.xAxis.SetPosition(AxisPosition.Bottom);
        this.heatmapModel.GetAxes().Add(this.xAxis);

        this.yAxis = new SplineModel();
        this.yAxis.SetKey(StringTable.Lookup(1353975868));
        this.yAxis.SetItemsSource(this.yValues);
        this.yAxis.SetPosition(AxisPosition.Left);
        this.heatmapModel.GetAxes().Add(this.yAxis);

        this.heatmapColorAxis = new ChartAxis();
        this.heatmapColorAxis.SetKey(StringTable.Lookup(1353975856));
        // Same ramp as the reference grid, so a given value has the same colour in both plots.
        this.heatmapColorAxis.SetItems(ColorMap2.CreateRamp(256, new[] { negative, warning, positive, warning, negative }));
        this.heatmapModel.GetAxes().Add(this.heatmapColorAxis);

        this.heatmapSeries = new HeatMapSeries();
        this.heatmapSeries.SetXAxisKey(StringTable.Lookup(1353975880));
        this.heatmapSeries.SetYAxisKey(StringTable.Lookup(1353975868));
        this.heatmapSeries.SetColorAxisKey(StringTable.Lookup(1353975856));
        this.heatmapSeries.SetInterpolate(false);
        this.heatmapSeries.SetLabelFontSize(0.15);
        this.heatmapSeries.SetLabelFormat(StringTable.Lookup(1353975892));
        this.heatmapSeries.SetRenderMethod(RenderMethod.Rectangles);
        this.heatmapModel.GetSeries().Add(this.heatmapSeries);

        this.heatmapView.SetModel(this.heatmapModel);
        // Raises OnCenterValueChanged, which uses both colour axes, so this must follow their
        // creation. The value must lie inside the control's range; with no Maximum set in the
        // designer, that is 0 to 100, or the assignment throws.
        this.centerValueUpDown.Value = (decimal)centerValue;
        // The designer value is 1, so this always changes the value and runs UpdateColorRange,
        // even if the centre value above matched the old one.
        this.toleranceUpDown.Value = 10;

        // Rebuilds from the default selections; UpdateHeatValues then fills the reference grid for
        // the final centre and tolerance.
        this.RebuildHeatmap();
        this.UpdateHeatValues();
    }

    /// <summary>
    /// Only the reference grid depends on the step direction, so only it is recomputed and redrawn.
    /// </summary>
    private void OnDirectionChanged(object sender, EventArgs e)
    {
        this.UpdateHeatValues();
        this.channelView.InvalidatePlot(true);
    }

    /// <summary>
    /// Refills the list of x values after the x column has changed.
    /// </summary>
    private void OnXColumnChanged(object sender, EventArgs e)
    {
        // Both the list and the axis source are rebuilt from scratch, so old values from the
        // previous column never remain.
        this.xValues.Clear();
        this.xValueList.Items.Clear();

        // The X axis column may have moved into or out of the filter set, so the row filter is
        // rebuilt before the view is read.
        this.view.RowFilter = this.BuildRowFilter();

        // All filter boxes are enabled, then the one used by X and the one used by Y are disabled.
        // That is two boxes, or one when both axes use the same column.
        this.firstFilterComboBox.Enabled = true;
        this.secondFilterComboBox.Enabled = true;
        this.thirdFilterComboBox.Enabled = true;
        this.fourthFilterComboBox.Enabled = true;

        var xColumnText = this.xColumnComboBox.Text;

        if (xColumnText == StringTable.Lookup(1354062755))
            this.firstFilterComboBox.Enabled = false;
        else if (xColumnText == StringTable.Lookup(1354062742))
            this.secondFilterComboBox.Enabled = false;
        else if (xColumnText == StringTable.Lookup(1354062735))
            this.thirdFilterComboBox.Enabled = false;
        else if (xColumnText == StringTable.Lookup(1354061374))
            this.fourthFilterComboBox.Enabled = false;

        var yColumnText = this.yColumnComboBox.Text;

        if (yColumnText == StringTable.Lookup(1354062755))
            this.firstFilterComboBox.Enabled = false;
        else if (yColumnText == StringTable.Lookup(1354062742))
            this.secondFilterComboBox.Enabled = false;
        else if (yColumnText == StringTable.Lookup(1354062735))
            this.thirdFilterComboBox.Enabled = false;
        else if (yColumnText == StringTable.Lookup(1354061374))
            this.fourthFilterComboBox.Enabled = false;

        // The column name doubles as the header text of the value list.
        var column = this.xColumnComboBox.Items[this.xColumnComboBox.SelectedIndex] as string;
        this.xValueColumn.Text = column;

        // Values are added in the order they first appear in the view. ContainsKey matches on
        // Name, so each value appears once. xValues is filled in step with the list and is the
        // category source of the X axis; RebuildHeatmap keeps only the checked values in it.
        foreach (DataRowView rowView in this.view)
        {
            var value = rowView.Row.Field<string>(column);

            if (this.xValueList.Items.ContainsKey(value))
                continue;

            this.xValueList.Items.Add(new ListViewItem
            {
                Name = value,
                Text = value,
                Checked = true
            });

            this.xValues.Add(value);
        }

        this.RebuildHeatmap();
    }

    /// <summary>
    /// Refills the list of y values after the y column has changed.
    /// </summary>
    private void OnYColumnChanged(object sender, EventArgs e)
    {
        // Works like OnXColumnChanged for the Y list. The enable logic checks both axes again, so
        // either handler leaves the filter boxes in step with both selections.
        this.yValues.Clear();
        this.yValueList.Items.Clear();

        this.view.RowFilter = this.BuildRowFilter();

        this.firstFilterComboBox.Enabled = true;
        this.secondFilterComboBox.Enabled = true;
        this.thirdFilterComboBox.Enabled = true;
        this.fourthFilterComboBox.Enabled = true;

        var xColumnText = this.xColumnComboBox.Text;

        if (xColumnText == StringTable.Lookup(1354062755))
            this.firstFilterComboBox.Enabled = false;
        else if (xColumnText == StringTable.Lookup(1354062742))
            this.secondFilterComboBox.Enabled = false;
        else if (xColumnText == StringTable.Lookup(1354062735))
            this.thirdFilterComboBox.Enabled = false;
        else if (xColumnText == StringTable.Lookup(1354061374))
            this.fourthFilterComboBox.Enabled = false;

        var yColumnText = this.yColumnComboBox.Text;

        if (yColumnText == StringTable.Lookup(1354062755))
            this.firstFilterComboBox.Enabled = false;
        else if (yColumnText == StringTable.Lookup(1354062742))
            this.secondFilterComboBox.Enabled = false;
        else if (yColumnText == StringTable.Lookup(1354062735))
            this.thirdFilterComboBox.Enabled = false;
        else if (yColumnText == StringTable.Lookup(1354061374))
            this.fourthFilterComboBox.Enabled = false;

        var column = this.yColumnComboBox.Items[this.yColumnComboBox.SelectedIndex] as string;
        this.yValueColumn.Text = column;

        // Same first-appearance, no-duplicate fill as the X list, feeding yValues.
        foreach (DataRowView rowView in this.view)
        {
            var value = rowView.Row.Field<string>(column);

            if (this.yValueList.Items.ContainsKey(value))
                continue;

            this.yValueList.Items.Add(new ListViewItem
            {
                Name = value,
                Text = value,
                Checked = true
            });

            this.yValues.Add(value);
        }

        this.RebuildHeatmap();
    }

    private void OnValueColumnChanged(object sender, EventArgs e)
    {
        this.RebuildHeatmap();
    }

    private void OnFilterChanged(object sender, EventArgs e)
    {
        // Only the rows change, not the value lists. A still-checked value with no rows under the
        // new filter gives a NaN cell.
        this.view.RowFilter = this.BuildRowFilter();

        this.RebuildHeatmap();
    }

    private void OnCheckXItems(object sender, EventArgs e)
    {
        this.SetSelectedChecked(this.xValueList, true);
    }

    private void OnUncheckXItems(object sender, EventArgs e)
    {
        this.SetSelectedChecked(this.xValueList, false);
    }

    private void OnCheckYItems(object sender, EventArgs e)
    {
        this.SetSelectedChecked(this.yValueList, true);
    }

    private void OnUncheckYItems(object sender, EventArgs e)
    {
        this.SetSelectedChecked(this.yValueList, false);
    }

    /// <summary>
    /// Sets the check state of the selected items of a list.
    /// </summary>
    private void SetSelectedChecked(ListView list, bool isChecked)
    {
        // Only highlighted items change. Checking boxes directly in the list starts no rebuild,
        // because no check event is wired in InitializeComponent; the new state takes effect at
        // the next rebuild.
        foreach (ListViewItem item in list.SelectedItems)
            item.Checked = isChecked;

        // One rebuild after all items change, not one per item.
        this.RebuildHeatmap();
    }

    /// <summary>
    /// Builds the row filter from the filter columns not used as an axis.
    /// </summary>
    public string BuildRowFilter()
    {
        // hasCondition decides whether the joining string goes in front of the next clause. Each
        // clause is a fixed prefix, the box's current text, and a fixed suffix.
        var hasCondition = false;
        var filter = string.Empty;

        // The nested ifs test the same as the && form used for the other three columns: the clause
        // is added only if neither axis uses this column.
        if (this.xColumnComboBox.Text != StringTable.Lookup(1354062755))
        {
            if (this.yColumnComboBox.Text != StringTable.Lookup(1354062755))
            {
                filter += (hasCondition ? StringTable.Lookup(1353975840) : string.Empty) + StringTable.Lookup(1353975835) + this.firstFilterComboBox.Text + StringTable.Lookup(1354043483);
                hasCondition = true;
            }
        }

        // Example: with X on the first column and Y on the second, only the third and fourth
        // clauses are added, joined once. Two distinct axes always leave two clauses; equal axes
        // leave three.
        if ((this.xColumnComboBox.Text != StringTable.Lookup(1354062742)) &&
            (this.yColumnComboBox.Text != StringTable.Lookup(1354062742)))
        {
            filter += (hasCondition ? StringTable.Lookup(1353975840) : string.Empty) + StringTable.Lookup(1353975819) + this.secondFilterComboBox.Text + StringTable.Lookup(1354043483);
            hasCondition = true;
        }

        if ((this.xColumnComboBox.Text != StringTable.Lookup(1354062735)) &&
            (this.yColumnComboBox.Text != StringTable.Lookup(1354062735)))
        {
            filter += (hasCondition ? StringTable.Lookup(1353975840) : string.Empty) + StringTable.Lookup(1353976313) + this.thirdFilterComboBox.Text + StringTable.Lookup(1354043483);
            hasCondition = true;
        }

        if ((this.xColumnComboBox.Text != StringTable.Lookup(1354061374)) &&
            (this.yColumnComboBox.Text != StringTable.Lookup(1354061374)))
        {
            // As the last clause, it has no following clause and so does not set hasCondition.
            filter += (hasCondition ? StringTable.Lookup(1353975840) : string.Empty) + StringTable.Lookup(1353976297) + this.fourthFilterComboBox.Text + StringTable.Lookup(1354043483);
        }

        return filter;
    }

    /// <summary>
    /// Fills the reference grid with values stepping from the center value.
    /// </summary>
    public void UpdateHeatValues()
    {
        // The tolerance band is split into 36 steps, one per grid cell. For centre 2 and tolerance
        // 10: step = 2 · 10 / 100 / 36 ≈ 0.00556. Decreasing, cell [0,0] holds 2 and cell [3,8]
        // holds 2 − 35 · 0.00556 ≈ 1.806, one step short of 1.8.
        var value = (double)this.centerValueUpDown.Value;
        var step = (double)this.centerValueUpDown.Value * (double)this.toleranceUpDown.Value / 100.0 / 36.0;

        for (var column = 0; column < 9; column++)
        {
            for (var row = 0; row < 4; row++)
            {
                // This only writes the data; callers redraw the reference plot themselves.
                this.channelSeries.GetData()[row, column] = value;

                value += this.increasingCheckBox.Checked ? step : -step;
            }
        }
    }

    /// <summary>
    /// Recomputes the averaged cell values of the heat map.
    /// </summary>
    public void RebuildHeatmap()
    {
        if (this.suppressUpdate)
            return;

        // Any exception inside, such as a value that does not parse, skips all later steps. The
        // axis lists and series keep their previous contents, while cellIds holds only the cells
        // added before the failure.
        try
        {
            // Cleared first so cells from a larger earlier grid do not remain and Add never meets
            // an existing key.
            this.cellIds.Clear();

            var xItems = this.GetCheckedItems(this.xValueList);
            var yItems = this.GetCheckedItems(this.yValueList);
            // Sized by checked items. If nothing is checked in either list, the array is empty and
            // the upper bounds set below become −1.
            var data = new double[xItems.Count, yItems.Count];
            var xColumn = this.xColumnComboBox.Items[this.xColumnComboBox.SelectedIndex] as string;
            var yColumn = this.yColumnComboBox.Items[this.yColumnComboBox.SelectedIndex] as string;
            var valueColumn = this.valueColumnComboBox.Items[this.valueColumnComboBox.SelectedIndex] as string;

            for (var x = 0; x < xItems.Count; x++)
            {
                var xItem = xItems[x];

                for (var y = 0; y < yItems.Count; y++)
                {
                    var yItem = yItems[y];
                    var values = new List<double>();

                    // Each matching row adds two ids.
                    var ids = new List<int>();

                    // The whole view is scanned once per cell, so the cost grows with cells ×
                    // rows.
                    foreach (DataRowView rowView in this.view)
                    {
                        // The cell value is compared as an object against the item text, so only a
                        // string equal to it matches.
                        if (!xItem.Equals(rowView[xColumn]) || !yItem.Equals(rowView[yColumn]))
                            continue;

                        // double.Parse uses the current culture. For example, the values 1.9, 2.0
                        // and 2.1 give a cell value of 2.0.
                        values.Add(double.Parse(rowView.Row.Field<string>(valueColumn)));

                        // The two ids of a row are parsed from two fixed columns and stored next
                        // to each other.
                        ids.Add(int.Parse(rowView.Row.Field<string>(StringTable.Lookup(1354062702))));
                        ids.Add(int.Parse(rowView.Row.Field<string>(StringTable.Lookup(1354062690))));
                    }

                    // A checked x/y pair with no rows in the current view, such as a step a
                    // stopped sweep never reached, is left empty (NaN).
                    data[x, y] = values.Count == 0 ? double.NaN : values.Average();

                    this.cellIds.Add(new Point(x, y), ids.ToArray());
                }
            }

            // The axes list the checked items only, so that with the bounds 0..count−1 cell i is
            // centred on category index i of the axis, under its own label. With a single checked
            // item, both bounds are 0.
            this.xValues.Clear();
            this.xValues.AddRange(xItems);
            this.yValues.Clear();
            this.yValues.AddRange(yItems);
            this.heatmapSeries.SetX0(0);
            this.heatmapSeries.SetX1(xItems.Count - 1);
            this.heatmapSeries.SetY0(0);
            this.heatmapSeries.SetY1(yItems.Count - 1);
            this.heatmapSeries.SetData(data);

            this.heatmapView.InvalidatePlot(true);
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Returns the texts of the checked items of a list.
    /// </summary>
    private List<string> GetCheckedItems(ListView list)
    {
        // Results follow list order, which is first appearance in the view. The grid columns and
        // rows therefore follow that order, not a sorted one.
        var result = new List<string>();

        foreach (ListViewItem item in list.Items)
        {
            if (!item.Checked)
                continue;

            result.Add(item.Text);
        }

        return result;
    }

    private void OnCenterValueChanged(object sender, EventArgs e)
    {
        this.UpdateColorRange();
    }

    private void OnToleranceChanged(object sender, EventArgs e)
    {
        this.UpdateColorRange();
    }

    /// <summary>
    /// Sets the colour axes to the center value plus and minus the tolerance.
    /// </summary>
    private void UpdateColorRange()
    {
        // The range is centre ± centre · tolerance / 100. For centre 2 and tolerance 10, that is
        // 1.8 to 2.2, with the positive colour at 2. A centre of 0 makes the minimum and maximum
        // equal.
        this.heatmapColorAxis.SetMaximum((double)this.centerValueUpDown.Value + (double)this.centerValueUpDown.Value * (double)this.toleranceUpDown.Value / 100.0);
        this.heatmapColorAxis.SetMinimum((double)this.centerValueUpDown.Value - (double)this.centerValueUpDown.Value * (double)this.toleranceUpDown.Value / 100.0);

        this.channelColorAxis.SetMaximum((double)this.centerValueUpDown.Value + (double)this.centerValueUpDown.Value * (double)this.toleranceUpDown.Value / 100.0);
        this.channelColorAxis.SetMinimum((double)this.centerValueUpDown.Value - (double)this.centerValueUpDown.Value * (double)this.toleranceUpDown.Value / 100.0);

        // The reference steps depend on the same two inputs, so they are refreshed before both
        // plots are redrawn.
        this.UpdateHeatValues();

        this.heatmapView.InvalidatePlot(true);
        this.channelView.InvalidatePlot(true);
    }

    /// <summary>
    /// Opens the waveforms of the double-clicked cell in a new window.
    /// </summary>
    private void OnHeatmapDoubleClick(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
            return;

        // Looks for the heat-map cell under the mouse position in the control; null means the
        // click hit no cell.
        var hit = this.heatmapSeries.FindCandidate(new Point2D(e.X, e.Y), false);

        if (hit == null)
            return;

        var point = hit.GetDataPoint();
        // Cells are numbered row by row over the checked grid. With 3 checked X values, cell (1,
        // 2) gives 1 + 2 · 3 = 7, which picks the eighth frame.
        var index = (int)(point.GetX() + point.GetY() * this.GetCheckedItems(this.xValueList).Count);

        // A cell whose number has no frame opens nothing.
        if ((index < 0) || (index >= this.frames.Count))
            return;

        var samples = this.frames[index].Entries[0].SensorReadings;

        _ = this.cellIds[new Point((int)point.GetX(), (int)point.GetY())];

        // Each counter goes up once per sample. Its value modulo 3 picks one of three channels
        // from OutDigits or InDigits, and its value divided by 3 gives the position in that
        // channel. The 12288 points thus interleave three channels of 4096 readings each: 0, 1 and
        // 2 read position 0 of channels 0, 1 and 2, and 3 reads position 1 of channel 0.
        var primaryIndex = 0;
        var secondaryIndex = 0;

        var model = new Document2();
        var primarySeries = new ChartSeries2();
        var secondarySeries = new ChartSeries2();

        primarySeries.LineStyle(ArgbColor.FromRgb(255, 0, 0));
        secondarySeries.LineStyle(ArgbColor.FromRgb(0, 255, 0));

        model.GetSeries().Add(primarySeries);
        model.GetSeries().Add(secondarySeries);

        for (var sample = 0; sample < 12288; sample++)
        {
            if (this.device is PulseGenerator)
            {
                // A raw reading is divided by 4096 and scaled by the device time base for the
                // primary trace and by 2.5 for the secondary trace.
                primarySeries.GetPoints().Add(new DoublePoint(sample, samples[this.device.OutDigits()[primaryIndex % 3]][primaryIndex++ / 3] / 4096.0 * this.device.TimeBase()));
                secondarySeries.GetPoints().Add(new DoublePoint(sample, samples[this.device.InDigits()[secondaryIndex % 3]][secondaryIndex++ / 3] / 4096.0 * 2.5));
            }
            else
            {
                primarySeries.GetPoints().Add(new DoublePoint(sample, samples[this.device.OutDigits()[primaryIndex % 3]][primaryIndex++ / 3] / 4096.0 * this.device.TimeBase()));
                secondarySeries.GetPoints().Add(new DoublePoint(sample, samples[this.device.InDigits()[secondaryIndex % 3]][secondaryIndex++ / 3] / 4096.0 * 2.5));
            }
        }

        // The window is shown modeless, so several cells can be opened at once. Its title reuses
        // the string key of the fourth filter column.
        var form = new Form();
        var plotView = new PlotView { Dock = DockStyle.Fill };

        plotView.SetModel(model);
        form.Controls.Add(plotView);
        form.Text = StringTable.Lookup(1354061374);

        form.Show();
    }

    private void OnPositiveColorClick(object sender, MouseEventArgs e)
    {
        using (var dialog = new ColorDialog())
        {
            // Cancelling the dialog leaves the swatch, the settings and the ramps unchanged.
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            this.positiveColorPanel.BackColor = dialog.Color;

            // The choice is saved at once, so the next form starts from it.
            AppSettings.PositiveColor = dialog.Color;
            AppSettings.SaveSettings();

            // The ramps are rebuilt from all three swatches, so the two colours not being edited
            // keep their current values.
            var positive = ArgbColor.FromArgb((uint)this.positiveColorPanel.BackColor.ToArgb());
            var warning = ArgbColor.FromArgb((uint)this.warningColorPanel.BackColor.ToArgb());
            var negative = ArgbColor.FromArgb((uint)this.negativeColorPanel.BackColor.ToArgb());

            this.heatmapColorAxis.SetItems(ColorMap2.CreateRamp(256, new[] { negative, warning, positive, warning, negative }));
            this.channelColorAxis.SetItems(ColorMap2.CreateRamp(256, new[] { negative, warning, positive, warning, negative }));

            this.heatmapView.GetActualModel().InvalidatePlot(true);
            this.channelView.GetActualModel().InvalidatePlot(true);
        }
    }

    /// <summary>
    /// Works like OnPositiveColorClick for the warning colour, which fills the second and fourth
    /// stops of the ramp.
    /// </summary>
    private void OnWarningColorClick(object sender, MouseEventArgs e)
    {
        using (var dialog = new ColorDialog())
        {
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            this.warningColorPanel.BackColor = dialog.Color;

            AppSettings.WarningColor = dialog.Color;
            AppSettings.SaveSettings();

            var positive = ArgbColor.FromArgb((uint)this.positiveColorPanel.BackColor.ToArgb());
            var warning = ArgbColor.FromArgb((uint)this.warningColorPanel.BackColor.ToArgb());
            var negative = ArgbColor.FromArgb((uint)this.negativeColorPanel.BackColor.ToArgb());

            this.heatmapColorAxis.SetItems(ColorMap2.CreateRamp(256, new[] { negative, warning, positive, warning, negative }));
            this.channelColorAxis.SetItems(ColorMap2.CreateRamp(256, new[] { negative, warning, positive, warning, negative }));

            this.heatmapView.GetActualModel().InvalidatePlot(true);
            this.channelView.GetActualModel().InvalidatePlot(true);
        }
    }

    /// <summary>
    /// Works like OnPositiveColorClick for the negative colour, which fills both ends of the ramp.
    /// </summary>
    private void OnNegativeColorClick(object sender, MouseEventArgs e)
    {
        using (var dialog = new ColorDialog())
        {
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            this.negativeColorPanel.BackColor = dialog.Color;

            AppSettings.NegativeColor = dialog.Color;
            AppSettings.SaveSettings();

            var positive = ArgbColor.FromArgb((uint)this.positiveColorPanel.BackColor.ToArgb());
            var warning = ArgbColor.FromArgb((uint)this.warningColorPanel.BackColor.ToArgb());
            var negative = ArgbColor.FromArgb((uint)this.negativeColorPanel.BackColor.ToArgb());

            this.heatmapColorAxis.SetItems(ColorMap2.CreateRamp(256, new[] { negative, warning, positive, warning, negative }));
            this.channelColorAxis.SetItems(ColorMap2.CreateRamp(256, new[] { negative, warning, positive, warning, negative }));

            this.heatmapView.GetActualModel().InvalidatePlot(true);
            this.channelView.GetActualModel().InvalidatePlot(true);
        }
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        // components holds the two context menus created with it in InitializeComponent.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором форм Windows

    /// <summary>
    /// Builds and lays out the controls and wires every change handler. The tolerance box has a
    /// minimum of 1, so the colour band and the reference step only reach zero when the centre is
    /// 0. The centre box shows two decimals and starts at 2.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.tabs = new TabControl();
        this.axesTab = new TabPage();
        this.axesSplit = new SplitContainer();
        this.xColumnLabel = new Label();
        this.valueColumnComboBox = new ComboBox();
        this.xColumnComboBox = new ComboBox();
        this.valueColumnLabel = new Label();
        this.yColumnLabel = new Label();
        this.yColumnComboBox = new ComboBox();
        this.listsSplit = new SplitContainer();
        this.xValueList = new ListView();
        this.xValueColumn = new ColumnHeader();
        this.xListMenu = new ContextMenuStrip(this.components);
        this.xCheckMenuItem = new ToolStripMenuItem();
        this.xUncheckMenuItem = new ToolStripMenuItem();
        this.yValueList = new ListView();
        this.yValueColumn = new ColumnHeader();
        this.colorsTab = new TabPage();
        this.colorsSplit = new SplitContainer();
        this.increasingCheckBox = new CheckBox();
        this.positiveColorPanel = new Panel();
        this.warningColorLabel = new Label();
        this.negativeColorPanel = new Panel();
        this.negativeColorLabel = new Label();
        this.positiveColorLabel = new Label();
        this.warningColorPanel = new Panel();
        this.channelView = new PlotView();
        this.filterTab = new TabPage();
        this.fourthFilterComboBox = new ComboBox();
        this.fourthFilterLabel = new Label();
        this.thirdFilterComboBox = new ComboBox();
        this.thirdFilterLabel = new Label();
        this.secondFilterComboBox = new ComboBox();
        this.secondFilterLabel = new Label();
        this.firstFilterComboBox = new ComboBox();
        this.firstFilterLabel = new Label();
        this.toleranceUpDown = new NumericUpDown();
        this.toleranceLabel = new Label();
        this.centerValueUpDown = new NumericUpDown();
        this.centerValueLabel = new Label();
        this.yListMenu = new ContextMenuStrip(this.components);
        this.yCheckMenuItem = new ToolStripMenuItem();
        this.yUncheckMenuItem = new ToolStripMenuItem();
        this.mainSplit = new SplitContainer();
        this.heatmapView = new PlotView();
        ((System.ComponentModel.ISupportInitialize)(this.mainSplit)).BeginInit();
        this.tabs.SuspendLayout();
        this.axesTab.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.axesSplit)).BeginInit();
        this.axesSplit.Panel1.SuspendLayout();
        this.axesSplit.Panel2.SuspendLayout();
        this.axesSplit.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.listsSplit)).BeginInit();
        this.listsSplit.Panel1.SuspendLayout();
        this.listsSplit.Panel2.SuspendLayout();
        this.listsSplit.SuspendLayout();
        this.xListMenu.SuspendLayout();
        this.colorsTab.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.colorsSplit)).BeginInit();
        this.colorsSplit.Panel1.SuspendLayout();
        this.colorsSplit.Panel2.SuspendLayout();
        this.colorsSplit.SuspendLayout();
        this.filterTab.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.toleranceUpDown)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.centerValueUpDown)).BeginInit();
        this.yListMenu.SuspendLayout();
        this.mainSplit.Panel1.SuspendLayout();
        this.mainSplit.Panel2.SuspendLayout();
        this.mainSplit.SuspendLayout();
        this.SuspendLayout();
        // 
        // tabs
        // 
        this.tabs.Controls.Add(this.axesTab);
        this.tabs.Controls.Add(this.colorsTab);
        this.tabs.Controls.Add(this.filterTab);
        this.tabs.Dock = DockStyle.Fill;
        this.tabs.Location = new System.Drawing.Point(0, 0);
        this.tabs.Name = StringTable.Lookup(1353976238);
        this.tabs.SelectedIndex = 0;
        this.tabs.Size = new System.Drawing.Size(247, 669);
        this.tabs.TabIndex = 7;
        // 
        // axesTab
        // 
        this.axesTab.BackColor = SystemColors.Control;
        this.axesTab.Controls.Add(this.axesSplit);
        this.axesTab.Location = new System.Drawing.Point(4, 24);
        this.axesTab.Name = StringTable.Lookup(1353976227);
        this.axesTab.Padding = new Padding(3);
        this.axesTab.Size = new System.Drawing.Size(239, 641);
        this.axesTab.TabIndex = 0;
        this.axesTab.Text = StringTable.Lookup(1353976204);
        // 
        // axesSplit
        // 
        this.axesSplit.Dock = DockStyle.Fill;
        this.axesSplit.Location = new System.Drawing.Point(3, 3);
        this.axesSplit.Name = StringTable.Lookup(1353976188);
        this.axesSplit.Orientation = Orientation.Horizontal;
        // 
        // axesSplit.Panel1
        // 
        this.axesSplit.Panel1.Controls.Add(this.xColumnLabel);
        this.axesSplit.Panel1.Controls.Add(this.valueColumnComboBox);
        this.axesSplit.Panel1.Controls.Add(this.xColumnComboBox);
        this.axesSplit.Panel1.Controls.Add(this.valueColumnLabel);
        this.axesSplit.Panel1.Controls.Add(this.yColumnLabel);
        this.axesSplit.Panel1.Controls.Add(this.yColumnComboBox);
        // 
        // axesSplit.Panel2
        // 
        this.axesSplit.Panel2.Controls.Add(this.listsSplit);
        this.axesSplit.Size = new System.Drawing.Size(233, 635);
        this.axesSplit.SplitterDistance = 154;
        this.axesSplit.SplitterWidth = 5;
        this.axesSplit.TabIndex = 6;
        // 
        // xColumnLabel
        // 
        this.xColumnLabel.AutoSize = true;
        this.xColumnLabel.Location = new System.Drawing.Point(3, 10);
        this.xColumnLabel.Name = StringTable.Lookup(1353976176);
        this.xColumnLabel.Size = new System.Drawing.Size(39, 15);
        this.xColumnLabel.TabIndex = 0;
        this.xColumnLabel.Text = StringTable.Lookup(1353976165);
        // 
        // valueColumnComboBox
        // 
        this.valueColumnComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.valueColumnComboBox.FormattingEnabled = true;
        this.valueColumnComboBox.Items.AddRange(new object[] {
        StringTable.Lookup(1354062722),
        StringTable.Lookup(1354062708)});
        this.valueColumnComboBox.Location = new System.Drawing.Point(3, 121);
        this.valueColumnComboBox.Name = StringTable.Lookup(1353976154);
        this.valueColumnComboBox.Size = new System.Drawing.Size(225, 23);
        this.valueColumnComboBox.TabIndex = 5;
        this.valueColumnComboBox.SelectedIndexChanged += new EventHandler(this.OnValueColumnChanged);
        // 
        // xColumnComboBox
        // 
        this.xColumnComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.xColumnComboBox.FormattingEnabled = true;
        this.xColumnComboBox.Items.AddRange(new object[] {
        StringTable.Lookup(1354062755),
        StringTable.Lookup(1354062742),
        StringTable.Lookup(1354062735),
        StringTable.Lookup(1354061374)});
        this.xColumnComboBox.Location = new System.Drawing.Point(3, 29);
        this.xColumnComboBox.Name = StringTable.Lookup(1353976136);
        this.xColumnComboBox.Size = new System.Drawing.Size(225, 23);
        this.xColumnComboBox.TabIndex = 1;
        this.xColumnComboBox.SelectedIndexChanged += new EventHandler(this.OnXColumnChanged);
        // 
        // valueColumnLabel
        // 
        this.valueColumnLabel.AutoSize = true;
        this.valueColumnLabel.Location = new System.Drawing.Point(3, 103);
        this.valueColumnLabel.Name = StringTable.Lookup(1353976126);
        this.valueColumnLabel.Size = new System.Drawing.Size(39, 15);
        this.valueColumnLabel.TabIndex = 4;
        this.valueColumnLabel.Text = StringTable.Lookup(1353976115);
        // 
        // yColumnLabel
        // 
        this.yColumnLabel.AutoSize = true;
        this.yColumnLabel.Location = new System.Drawing.Point(3, 57);
        this.yColumnLabel.Name = StringTable.Lookup(1353976096);
        this.yColumnLabel.Size = new System.Drawing.Size(39, 15);
        this.yColumnLabel.TabIndex = 2;
        this.yColumnLabel.Text = StringTable.Lookup(1353976085);
        // 
        // yColumnComboBox
        // 
        this.yColumnComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.yColumnComboBox.FormattingEnabled = true;
        this.yColumnComboBox.Items.AddRange(new object[] {
        StringTable.Lookup(1354062755),
        StringTable.Lookup(1354062742),
        StringTable.Lookup(1354062735),
        StringTable.Lookup(1354061374)});
        this.yColumnComboBox.Location = new System.Drawing.Point(3, 75);
        this.yColumnComboBox.Name = StringTable.Lookup(1353976074);
        this.yColumnComboBox.Size = new System.Drawing.Size(225, 23);
        this.yColumnComboBox.TabIndex = 3;
        this.yColumnComboBox.SelectedIndexChanged += new EventHandler(this.OnYColumnChanged);
        // 
        // listsSplit
        // 
        this.listsSplit.Dock = DockStyle.Fill;
        this.listsSplit.Location = new System.Drawing.Point(0, 0);
        this.listsSplit.Name = StringTable.Lookup(1353987832);
        this.listsSplit.Orientation = Orientation.Horizontal;
        // 
        // listsSplit.Panel1
        // 
        this.listsSplit.Panel1.Controls.Add(this.xValueList);
        // 
        // listsSplit.Panel2
        // 
        this.listsSplit.Panel2.Controls.Add(this.yValueList);
        this.listsSplit.Size = new System.Drawing.Size(233, 476);
        this.listsSplit.SplitterDistance = 225;
        this.listsSplit.SplitterWidth = 5;
        this.listsSplit.TabIndex = 0;
        // 
        // xValueList
        // 
        this.xValueList.CheckBoxes = true;
        this.xValueList.Columns.AddRange(new ColumnHeader[] {
        this.xValueColumn});
        this.xValueList.ContextMenuStrip = this.xListMenu;
        this.xValueList.Dock = DockStyle.Fill;
        this.xValueList.HideSelection = false;
        this.xValueList.Location = new System.Drawing.Point(0, 0);
        this.xValueList.Name = StringTable.Lookup(1353987821);
        this.xValueList.Size = new System.Drawing.Size(233, 225);
        this.xValueList.TabIndex = 0;
        this.xValueList.UseCompatibleStateImageBehavior = false;
        this.xValueList.View = View.Details;
        // 
        // xValueColumn
        // 
        this.xValueColumn.Text = "";
        this.xValueColumn.Width = 194;
        // 
        // xListMenu
        // 
        this.xListMenu.Items.AddRange(new ToolStripItem[] {
        this.xCheckMenuItem,
        this.xUncheckMenuItem});
        this.xListMenu.Name = StringTable.Lookup(1353987811);
        this.xListMenu.Size = new System.Drawing.Size(119, 48);
        // 
        // xCheckMenuItem
        // 
        this.xCheckMenuItem.Name = StringTable.Lookup(1353987794);
        this.xCheckMenuItem.Size = new System.Drawing.Size(118, 22);
        this.xCheckMenuItem.Text = StringTable.Lookup(1353987760);
        this.xCheckMenuItem.Click += new EventHandler(this.OnCheckXItems);
        // 
        // xUncheckMenuItem
        // 
        this.xUncheckMenuItem.Name = StringTable.Lookup(1353987749);
        this.xUncheckMenuItem.Size = new System.Drawing.Size(118, 22);
        this.xUncheckMenuItem.Text = StringTable.Lookup(1353987717);
        this.xUncheckMenuItem.Click += new EventHandler(this.OnUncheckXItems);
        // 
        // yValueList
        // 
        this.yValueList.CheckBoxes = true;
        this.yValueList.Columns.AddRange(new ColumnHeader[] {
        this.yValueColumn});
        this.yValueList.ContextMenuStrip = this.yListMenu;
        this.yValueList.Dock = DockStyle.Fill;
        this.yValueList.HideSelection = false;
        this.yValueList.Location = new System.Drawing.Point(0, 0);
        this.yValueList.Name = StringTable.Lookup(1353987700);
        this.yValueList.Size = new System.Drawing.Size(233, 246);
        this.yValueList.TabIndex = 0;
        this.yValueList.UseCompatibleStateImageBehavior = false;
        this.yValueList.View = View.Details;
        // 
        // yValueColumn
        // 
        this.yValueColumn.Text = "";
        this.yValueColumn.Width = 194;
        // 
        // colorsTab
        // 
        this.colorsTab.BackColor = SystemColors.Control;
        this.colorsTab.Controls.Add(this.colorsSplit);
        this.colorsTab.Location = new System.Drawing.Point(4, 22);
        this.colorsTab.Name = StringTable.Lookup(1353987690);
        this.colorsTab.Padding = new Padding(3);
        this.colorsTab.Size = new System.Drawing.Size(239, 643);
        this.colorsTab.TabIndex = 1;
        this.colorsTab.Text = StringTable.Lookup(1353987668);
        // 
        // colorsSplit
        // 
        this.colorsSplit.Dock = DockStyle.Fill;
        this.colorsSplit.Location = new System.Drawing.Point(3, 3);
        this.colorsSplit.Name = StringTable.Lookup(1353987657);
        this.colorsSplit.Orientation = Orientation.Horizontal;
        // 
        // colorsSplit.Panel1
        // 
        this.colorsSplit.Panel1.Controls.Add(this.increasingCheckBox);
        this.colorsSplit.Panel1.Controls.Add(this.positiveColorPanel);
        this.colorsSplit.Panel1.Controls.Add(this.warningColorLabel);
        this.colorsSplit.Panel1.Controls.Add(this.negativeColorPanel);
        this.colorsSplit.Panel1.Controls.Add(this.negativeColorLabel);
        this.colorsSplit.Panel1.Controls.Add(this.positiveColorLabel);
        this.colorsSplit.Panel1.Controls.Add(this.warningColorPanel);
        // 
        // colorsSplit.Panel2
        // 
        this.colorsSplit.Panel2.Controls.Add(this.channelView);
        this.colorsSplit.Size = new System.Drawing.Size(233, 637);
        this.colorsSplit.SplitterDistance = 142;
        this.colorsSplit.SplitterWidth = 5;
        this.colorsSplit.TabIndex = 6;
        // 
        // increasingCheckBox
        // 
        this.increasingCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.increasingCheckBox.AutoSize = true;
        this.increasingCheckBox.Location = new System.Drawing.Point(173, 120);
        this.increasingCheckBox.Name = StringTable.Lookup(1353987639);
        this.increasingCheckBox.Size = new System.Drawing.Size(56, 19);
        this.increasingCheckBox.TabIndex = 6;
        this.increasingCheckBox.Text = StringTable.Lookup(1353987622);
        this.increasingCheckBox.UseVisualStyleBackColor = true;
        this.increasingCheckBox.CheckedChanged += new EventHandler(this.OnDirectionChanged);
        // 
        // positiveColorPanel
        // 
        this.positiveColorPanel.BackColor = Color.Green;
        this.positiveColorPanel.ForeColor = SystemColors.ControlText;
        this.positiveColorPanel.Location = new System.Drawing.Point(7, 3);
        this.positiveColorPanel.Name = StringTable.Lookup(1353987611);
        this.positiveColorPanel.Size = new System.Drawing.Size(37, 37);
        this.positiveColorPanel.TabIndex = 0;
        this.positiveColorPanel.MouseClick += new MouseEventHandler(this.OnPositiveColorClick);
        // 
        // warningColorLabel
        // 
        this.warningColorLabel.AutoSize = true;
        this.warningColorLabel.Location = new System.Drawing.Point(51, 59);
        this.warningColorLabel.Name = StringTable.Lookup(1353987588);
        this.warningColorLabel.Size = new System.Drawing.Size(52, 15);
        this.warningColorLabel.TabIndex = 5;
        this.warningColorLabel.Text = StringTable.Lookup(1354057650);
        // 
        // negativeColorPanel
        // 
        this.negativeColorPanel.BackColor = Color.Red;
        this.negativeColorPanel.ForeColor = SystemColors.ControlText;
        this.negativeColorPanel.Location = new System.Drawing.Point(7, 91);
        this.negativeColorPanel.Name = StringTable.Lookup(1353988091);
        this.negativeColorPanel.Size = new System.Drawing.Size(37, 37);
        this.negativeColorPanel.TabIndex = 2;
        this.negativeColorPanel.MouseClick += new MouseEventHandler(this.OnNegativeColorClick);
        // 
        // negativeColorLabel
        // 
        this.negativeColorLabel.AutoSize = true;
        this.negativeColorLabel.Location = new System.Drawing.Point(51, 102);
        this.negativeColorLabel.Name = StringTable.Lookup(1353988068);
        this.negativeColorLabel.Size = new System.Drawing.Size(25, 15);
        this.negativeColorLabel.TabIndex = 3;
        this.negativeColorLabel.Text = StringTable.Lookup(1353988056);
        // 
        // positiveColorLabel
        // 
        this.positiveColorLabel.AutoSize = true;
        this.positiveColorLabel.Location = new System.Drawing.Point(51, 14);
        this.positiveColorLabel.Name = StringTable.Lookup(1353988051);
        this.positiveColorLabel.Size = new System.Drawing.Size(30, 15);
        this.positiveColorLabel.TabIndex = 1;
        this.positiveColorLabel.Text = StringTable.Lookup(1353988039);
        // 
        // warningColorPanel
        // 
        this.warningColorPanel.BackColor = Color.Yellow;
        this.warningColorPanel.ForeColor = SystemColors.ControlText;
        this.warningColorPanel.Location = new System.Drawing.Point(7, 47);
        this.warningColorPanel.Name = StringTable.Lookup(1353988026);
        this.warningColorPanel.Size = new System.Drawing.Size(37, 37);
        this.warningColorPanel.TabIndex = 4;
        this.warningColorPanel.MouseClick += new MouseEventHandler(this.OnWarningColorClick);
        // 
        // channelView
        // 
        this.channelView.Dock = DockStyle.Fill;
        this.channelView.Location = new System.Drawing.Point(0, 0);
        this.channelView.Margin = new Padding(2);
        this.channelView.Name = StringTable.Lookup(1353988006);
        this.channelView.SetPanCursor(Cursors.Hand);
        this.channelView.Size = new System.Drawing.Size(233, 490);
        this.channelView.TabIndex = 1;
        this.channelView.Text = StringTable.Lookup(1353976265);
        this.channelView.SetZoomHorizontalCursor(Cursors.SizeWE);
        this.channelView.SetZoomRectangleCursor(Cursors.SizeNWSE);
        this.channelView.SetZoomVerticalCursor(Cursors.SizeNS);
        // 
        // filterTab
        // 
        this.filterTab.BackColor = SystemColors.Control;
        this.filterTab.Controls.Add(this.fourthFilterComboBox);
        this.filterTab.Controls.Add(this.fourthFilterLabel);
        this.filterTab.Controls.Add(this.thirdFilterComboBox);
        this.filterTab.Controls.Add(this.thirdFilterLabel);
        this.filterTab.Controls.Add(this.secondFilterComboBox);
        this.filterTab.Controls.Add(this.secondFilterLabel);
        this.filterTab.Controls.Add(this.firstFilterComboBox);
        this.filterTab.Controls.Add(this.firstFilterLabel);
        this.filterTab.Controls.Add(this.toleranceUpDown);
        this.filterTab.Controls.Add(this.toleranceLabel);
        this.filterTab.Controls.Add(this.centerValueUpDown);
        this.filterTab.Controls.Add(this.centerValueLabel);
        this.filterTab.Location = new System.Drawing.Point(4, 22);
        this.filterTab.Name = StringTable.Lookup(1353987989);
        this.filterTab.Size = new System.Drawing.Size(239, 643);
        this.filterTab.TabIndex = 2;
        this.filterTab.Text = StringTable.Lookup(1353987974);
        // 
        // fourthFilterComboBox
        // 
        this.fourthFilterComboBox.FormattingEnabled = true;
        this.fourthFilterComboBox.Location = new System.Drawing.Point(9, 293);
        this.fourthFilterComboBox.Name = StringTable.Lookup(1353987957);
        this.fourthFilterComboBox.Size = new System.Drawing.Size(216, 23);
        this.fourthFilterComboBox.TabIndex = 11;
        this.fourthFilterComboBox.SelectedIndexChanged += new EventHandler(this.OnFilterChanged);
        // 
        // fourthFilterLabel
        // 
        this.fourthFilterLabel.AutoSize = true;
        this.fourthFilterLabel.Location = new System.Drawing.Point(9, 275);
        this.fourthFilterLabel.Name = StringTable.Lookup(1353987941);
        this.fourthFilterLabel.Size = new System.Drawing.Size(50, 15);
        this.fourthFilterLabel.TabIndex = 10;
        this.fourthFilterLabel.Text = StringTable.Lookup(1353987924);
        // 
        // thirdFilterComboBox
        // 
        this.thirdFilterComboBox.FormattingEnabled = true;
        this.thirdFilterComboBox.Location = new System.Drawing.Point(9, 247);
        this.thirdFilterComboBox.Name = StringTable.Lookup(1353987915);
        this.thirdFilterComboBox.Size = new System.Drawing.Size(216, 23);
        this.thirdFilterComboBox.TabIndex = 9;
        this.thirdFilterComboBox.SelectedIndexChanged += new EventHandler(this.OnFilterChanged);
        // 
        // thirdFilterLabel
        // 
        this.thirdFilterLabel.AutoSize = true;
        this.thirdFilterLabel.Location = new System.Drawing.Point(9, 228);
        this.thirdFilterLabel.Name = StringTable.Lookup(1353987896);
        this.thirdFilterLabel.Size = new System.Drawing.Size(36, 15);
        this.thirdFilterLabel.TabIndex = 8;
        this.thirdFilterLabel.Text = StringTable.Lookup(1353987884);
        // 
        // secondFilterComboBox
        // 
        this.secondFilterComboBox.FormattingEnabled = true;
        this.secondFilterComboBox.Location = new System.Drawing.Point(9, 201);
        this.secondFilterComboBox.Name = StringTable.Lookup(1353987872);
        this.secondFilterComboBox.Size = new System.Drawing.Size(216, 23);
        this.secondFilterComboBox.TabIndex = 7;
        this.secondFilterComboBox.SelectedIndexChanged += new EventHandler(this.OnFilterChanged);
        // 
        // secondFilterLabel
        // 
        this.secondFilterLabel.AutoSize = true;
        this.secondFilterLabel.Location = new System.Drawing.Point(9, 182);
        this.secondFilterLabel.Name = StringTable.Lookup(1353987861);
        this.secondFilterLabel.Size = new System.Drawing.Size(64, 15);
        this.secondFilterLabel.TabIndex = 6;
        this.secondFilterLabel.Text = StringTable.Lookup(1353987849);
        // 
        // firstFilterComboBox
        // 
        this.firstFilterComboBox.FormattingEnabled = true;
        this.firstFilterComboBox.Location = new System.Drawing.Point(9, 155);
        this.firstFilterComboBox.Name = StringTable.Lookup(1353987322);
        this.firstFilterComboBox.Size = new System.Drawing.Size(216, 23);
        this.firstFilterComboBox.TabIndex = 5;
        this.firstFilterComboBox.SelectedIndexChanged += new EventHandler(this.OnFilterChanged);
        // 
        // firstFilterLabel
        // 
        this.firstFilterLabel.AutoSize = true;
        this.firstFilterLabel.Location = new System.Drawing.Point(9, 136);
        this.firstFilterLabel.Name = StringTable.Lookup(1353980334);
        this.firstFilterLabel.Size = new System.Drawing.Size(65, 15);
        this.firstFilterLabel.TabIndex = 4;
        this.firstFilterLabel.Text = StringTable.Lookup(1353987311);
        // 
        // toleranceUpDown
        // 
        this.toleranceUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.toleranceUpDown.Location = new System.Drawing.Point(9, 74);
        this.toleranceUpDown.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.toleranceUpDown.Name = StringTable.Lookup(1353987288);
        this.toleranceUpDown.Size = new System.Drawing.Size(217, 23);
        this.toleranceUpDown.TabIndex = 3;
        this.toleranceUpDown.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.toleranceUpDown.ValueChanged += new EventHandler(this.OnToleranceChanged);
        // 
        // toleranceLabel
        // 
        this.toleranceLabel.AutoSize = true;
        this.toleranceLabel.Location = new System.Drawing.Point(9, 55);
        this.toleranceLabel.Name = StringTable.Lookup(1353987275);
        this.toleranceLabel.Size = new System.Drawing.Size(81, 15);
        this.toleranceLabel.TabIndex = 2;
        this.toleranceLabel.Text = StringTable.Lookup(1353987252);
        // 
        // centerValueUpDown
        // 
        this.centerValueUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.centerValueUpDown.DecimalPlaces = 2;
        this.centerValueUpDown.Location = new System.Drawing.Point(9, 29);
        this.centerValueUpDown.Name = StringTable.Lookup(1353987233);
        this.centerValueUpDown.Size = new System.Drawing.Size(217, 23);
        this.centerValueUpDown.TabIndex = 1;
        this.centerValueUpDown.Value = new decimal(new int[] {
        2,
        0,
        0,
        0});
        this.centerValueUpDown.ValueChanged += new EventHandler(this.OnCenterValueChanged);
        // 
        // centerValueLabel
        // 
        this.centerValueLabel.AutoSize = true;
        this.centerValueLabel.Location = new System.Drawing.Point(9, 10);
        this.centerValueLabel.Name = StringTable.Lookup(1353987218);
        this.centerValueLabel.Size = new System.Drawing.Size(71, 15);
        this.centerValueLabel.TabIndex = 0;
        this.centerValueLabel.Text = StringTable.Lookup(1353987201);
        // 
        // yListMenu
        // 
        this.yListMenu.Items.AddRange(new ToolStripItem[] {
        this.yCheckMenuItem,
        this.yUncheckMenuItem});
        this.yListMenu.Name = StringTable.Lookup(1353987187);
        this.yListMenu.Size = new System.Drawing.Size(119, 48);
        // 
        // yCheckMenuItem
        // 
        this.yCheckMenuItem.Name = StringTable.Lookup(1353987170);
        this.yCheckMenuItem.Size = new System.Drawing.Size(118, 22);
        this.yCheckMenuItem.Text = StringTable.Lookup(1353987760);
        this.yCheckMenuItem.Click += new EventHandler(this.OnCheckYItems);
        // 
        // yUncheckMenuItem
        // 
        this.yUncheckMenuItem.Name = StringTable.Lookup(1353987137);
        this.yUncheckMenuItem.Size = new System.Drawing.Size(118, 22);
        this.yUncheckMenuItem.Text = StringTable.Lookup(1353987717);
        this.yUncheckMenuItem.Click += new EventHandler(this.OnUncheckYItems);
        // 
        // mainSplit
        // 
        this.mainSplit.Dock = DockStyle.Fill;
        this.mainSplit.Location = new System.Drawing.Point(0, 0);
        this.mainSplit.Name = StringTable.Lookup(1353976249);
        // 
        // mainSplit.Panel1
        // 
        this.mainSplit.Panel1.Controls.Add(this.tabs);
        // 
        // mainSplit.Panel2
        // 
        this.mainSplit.Panel2.Controls.Add(this.heatmapView);
        this.mainSplit.Size = new System.Drawing.Size(1048, 669);
        this.mainSplit.SplitterDistance = 247;
        this.mainSplit.SplitterWidth = 5;
        this.mainSplit.TabIndex = 1;
        // 
        // heatmapView
        // 
        this.heatmapView.Dock = DockStyle.Fill;
        this.heatmapView.Location = new System.Drawing.Point(0, 0);
        this.heatmapView.Margin = new Padding(2);
        this.heatmapView.Name = StringTable.Lookup(1353976276);
        this.heatmapView.SetPanCursor(Cursors.Hand);
        this.heatmapView.Size = new System.Drawing.Size(796, 669);
        this.heatmapView.TabIndex = 0;
        this.heatmapView.Text = StringTable.Lookup(1353976265);
        this.heatmapView.SetZoomHorizontalCursor(Cursors.SizeWE);
        this.heatmapView.SetZoomRectangleCursor(Cursors.SizeNWSE);
        this.heatmapView.SetZoomVerticalCursor(Cursors.SizeNS);
        this.heatmapView.MouseDoubleClick += new MouseEventHandler(this.OnHeatmapDoubleClick);
        // 
        // ChannelHeatMapForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1048, 669);
        this.Controls.Add(this.mainSplit);
        this.Font = new Font(StringTable.Lookup(1354063478), 9F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
        this.Margin = new Padding(2);
        this.Name = StringTable.Lookup(1353987106);
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = StringTable.Lookup(1353987091);
        this.tabs.ResumeLayout(false);
        this.axesTab.ResumeLayout(false);
        this.axesSplit.Panel1.ResumeLayout(false);
        this.axesSplit.Panel1.PerformLayout();
        this.axesSplit.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.axesSplit)).EndInit();
        this.axesSplit.ResumeLayout(false);
        this.listsSplit.Panel1.ResumeLayout(false);
        this.listsSplit.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.listsSplit)).EndInit();
        this.listsSplit.ResumeLayout(false);
        this.xListMenu.ResumeLayout(false);
        this.colorsTab.ResumeLayout(false);
        this.colorsSplit.Panel1.ResumeLayout(false);
        this.colorsSplit.Panel1.PerformLayout();
        this.colorsSplit.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.colorsSplit)).EndInit();
        this.colorsSplit.ResumeLayout(false);
        this.filterTab.ResumeLayout(false);
        this.filterTab.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.toleranceUpDown)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.centerValueUpDown)).EndInit();
        this.yListMenu.ResumeLayout(false);
        this.mainSplit.Panel1.ResumeLayout(false);
        this.mainSplit.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.mainSplit)).EndInit();
        this.mainSplit.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
}
#pragma warning restore CS1591
