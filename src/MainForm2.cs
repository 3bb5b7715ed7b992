using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class MainForm2 : BaseForm
{
	private IContainer components;

	private PulseChart chart;

	public MainForm2()
	{
		InitializeComponent();
	}

	/// <summary>  
	/// Clean up any resources being used.  
	/// </summary>  
	protected override void Dispose(bool disposing)
	{
		// components remains null unless the designer adds container-owned parts. The chart is
		// disposed through Controls by the base class.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code  

	/// <summary>  
	/// Required method for Designer support - do not modify  
	/// the contents of this method with the code editor.  
	/// </summary>  
	private void InitializeComponent()
	{
		this.chart = new PulseChart();
		this.SuspendLayout();
		// 
		// chart
		// 
		this.chart.Dock = DockStyle.Fill;
		this.chart.Location = new Point(0, 0);
		this.chart.Name = StringTable.Lookup(1353977825);
		this.chart.Size = new Size(557, 189);
		this.chart.TabIndex = 0;
		// 
		// MainForm2
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new Size(557, 189);
		this.Controls.Add(this.chart);
		this.Name = StringTable.Lookup(1353977810);
		this.Text = StringTable.Lookup(1353977810);
		this.ResumeLayout(false);
	}
	#endregion
}
