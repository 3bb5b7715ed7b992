/*
 * Shows an array of shorts as one line chart filling a fixed-size window, with each value plotted
 * against its index.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

public sealed class DataListForm : System.Windows.Forms.Form {
    private System.ComponentModel.IContainer components;

    private OxyPlot.WindowsForms.PlotView plotView;

    private Document2 model = new Document2();

    public DataListForm(short[] values) {
        // InitializeComponent must run first, because it creates plotView before SetModel uses it.
        this.InitializeComponent();
        this.plotView.SetModel(this.model);

        var line = new ChartSeries2();
        this.model.GetSeries().Add(line);

        // An empty array leaves the series with no points.
        for (int i = 0; i < values.Length; i++) {
            line.GetPoints().Add(new DoublePoint(i, values[i]));
        }
    }

    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null) {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        this.plotView = new OxyPlot.WindowsForms.PlotView();
        this.SuspendLayout();
        this.plotView.Dock = DockStyle.Fill;
        this.plotView.Location = new System.Drawing.Point(0, 0);
        this.plotView.Name = StringTable.Lookup(1353987074);
        this.plotView.SetPanCursor(Cursors.Hand);
        this.plotView.Size = new System.Drawing.Size(933, 519);
        this.plotView.TabIndex = 0;
        this.plotView.Text = StringTable.Lookup(1353976265);
        this.plotView.SetZoomHorizontalCursor(Cursors.SizeWE);
        this.plotView.SetZoomRectangleCursor(Cursors.SizeNWSE);
        this.plotView.SetZoomVerticalCursor(Cursors.SizeNS);
        base.AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
        base.AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(933, 519);
        base.Controls.Add(this.plotView);
        this.Font = new Font(StringTable.Lookup(1354063478), 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.Name = StringTable.Lookup(1353987568);
        StartPosition = FormStartPosition.CenterParent;
        this.Text = StringTable.Lookup(1353987554);
        this.ResumeLayout(false);
    }
}
