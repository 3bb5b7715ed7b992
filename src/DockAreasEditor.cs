/*
 * Edits a DockAreas value in a property grid through a drop-down of six toggle buttons, one per
 * area. EditValue builds the picker once and reuses it, loads the current value, shows the picker
 * through the editor service and reads the checked boxes back after the drop-down closes. The
 * picker keeps the value it was given, so an edit that leaves every box unchecked returns the old
 * value instead of none.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WeifenLuo.WinFormsUI.Docking;

internal sealed partial class DockAreasEditor : UITypeEditor
{
	/// <summary>
	/// Created on the first edit and kept, so later edits reuse the same controls.
	/// </summary>
	private DockAreasEditor.DockAreaPicker picker;

	public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
	{
		return UITypeEditorEditStyle.DropDown;
	}

	public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
	{
		if (this.picker == null)
		{
			this.picker = new DockAreasEditor.DockAreaPicker();
		}
		// Loading before DropDownControl makes the boxes show the current value when the drop-down
		// opens; DropDownControl returns only after it closes, so the read below sees the user's
		// choice.
		this.picker.SetDockAreas((DockAreas)value);
		IWindowsFormsEditorService iwindowsFormsEditorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
		iwindowsFormsEditorService.DropDownControl(this.picker);
		DockAreas result = this.picker.GetDockAreas();
		return result;
	}

	private sealed partial class DockAreaPicker : UserControl
	{
		private CheckBox floatCheckBox;

		private CheckBox leftCheckBox;

		private CheckBox rightCheckBox;

		private CheckBox topCheckBox;

		private CheckBox bottomCheckBox;

		private CheckBox documentCheckBox;

		private DockAreas dockAreas;

		public DockAreaPicker()
		{
			this.floatCheckBox = new CheckBox();
			this.leftCheckBox = new CheckBox();
			this.rightCheckBox = new CheckBox();
			this.topCheckBox = new CheckBox();
			this.bottomCheckBox = new CheckBox();
			this.documentCheckBox = new CheckBox();
			this.SuspendLayout();
			this.floatCheckBox.Appearance = Appearance.Button;
			this.floatCheckBox.Dock = DockStyle.Top;
			this.floatCheckBox.Height = 24;
			// Only the float button carries text; the other buttons are told apart by where they
			// sit.
			this.floatCheckBox.Text = LocalizedStrings.LocalizedText005();
			this.floatCheckBox.TextAlign = ContentAlignment.MiddleCenter;
			this.floatCheckBox.FlatStyle = FlatStyle.System;
			this.leftCheckBox.Appearance = Appearance.Button;
			this.leftCheckBox.Dock = DockStyle.Left;
			this.leftCheckBox.Width = 24;
			this.leftCheckBox.FlatStyle = FlatStyle.System;
			this.rightCheckBox.Appearance = Appearance.Button;
			this.rightCheckBox.Dock = DockStyle.Right;
			this.rightCheckBox.Width = 24;
			this.rightCheckBox.FlatStyle = FlatStyle.System;
			this.topCheckBox.Appearance = Appearance.Button;
			this.topCheckBox.Dock = DockStyle.Top;
			this.topCheckBox.Height = 24;
			this.topCheckBox.FlatStyle = FlatStyle.System;
			this.bottomCheckBox.Appearance = Appearance.Button;
			this.bottomCheckBox.Dock = DockStyle.Bottom;
			this.bottomCheckBox.Height = 24;
			this.bottomCheckBox.FlatStyle = FlatStyle.System;
			this.documentCheckBox.Appearance = Appearance.Button;
			this.documentCheckBox.Dock = DockStyle.Fill;
			this.documentCheckBox.FlatStyle = FlatStyle.System;
			// Docking is laid out from the last control in the collection backwards. Float takes
			// the full top strip, left and right take the full remaining height, top and bottom
			// fit between them, and document fills the centre. At 160 by 144, float is 160 by 24,
			// left and right are 24 by 120, and document is 112 by 72.
			this.Controls.AddRange(new Control[]
			{
				this.documentCheckBox,
				this.bottomCheckBox,
				this.topCheckBox,
				this.rightCheckBox,
				this.leftCheckBox,
				this.floatCheckBox
			});
			this.Size = new Size(160, 144);
			this.BackColor = SystemColors.Control;
			this.ResumeLayout();
		}

		/// <summary>
		/// Checks the box of each area in the value; the value is kept for when no box is left checked.
		/// </summary>
		public void SetDockAreas(DockAreas value)
		{
			this.dockAreas = value;
			this.floatCheckBox.Checked = (value & DockAreas.Float) != 0;
			this.leftCheckBox.Checked = (value & DockAreas.DockLeft) != 0;
			this.rightCheckBox.Checked = (value & DockAreas.DockRight) != 0;
			this.topCheckBox.Checked = (value & DockAreas.DockTop) != 0;
			this.bottomCheckBox.Checked = (value & DockAreas.DockBottom) != 0;
			this.documentCheckBox.Checked = (value & DockAreas.Document) != 0;
		}

		/// <summary>
		/// The areas whose boxes are checked; with none checked, the value given last.
		/// </summary>
		public DockAreas GetDockAreas()
		{
			DockAreas value = 0;
			if (this.floatCheckBox.Checked)
				value |= DockAreas.Float;
			if (this.leftCheckBox.Checked)
				value |= DockAreas.DockLeft;
			if (this.rightCheckBox.Checked)
				value |= DockAreas.DockRight;
			if (this.topCheckBox.Checked)
				value |= DockAreas.DockTop;
			if (this.bottomCheckBox.Checked)
				value |= DockAreas.DockBottom;
			if (this.documentCheckBox.Checked)
				value |= DockAreas.Document;
			return value == 0 ? this.dockAreas : value;
		}
	}
}
