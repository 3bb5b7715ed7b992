/*
 * Shows a dialog listing the branches Log reports for the selection's server, and lets the user
 * pick one by double-click or Save. The choice goes to Log.SelectBranch. The form then waits for
 * Log's branch-changed callback, which shows the outcome and closes the form. With no branches,
 * Save and double-click do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

internal sealed class ServerPickerForm : Form
{
	private BranchSelection selection;

	private IContainer components;

	private ExplorerStyleTreeView branchTree;

	private Button closeButton;

	private Button saveButton;

	private GroupBox directoryGroup;

	private RichTextBox directoryText;

	private Label branchLabel;

	public ServerPickerForm(BranchSelection serverSelection)
	{
		selection = serverSelection;
		InitializeComponent();
		IReadOnlyCollection<string> readOnlyCollection = Log.GetBranches(selection.Server);
		// A null or empty list leaves the tree empty and Save disabled, which also turns off
		// double-click selection.
		if (readOnlyCollection == null || readOnlyCollection.Count == 0)
		{
			saveButton.Enabled = false;
			return;
		}
		foreach (string item in readOnlyCollection)
		{
			// Name keeps the raw branch text, so the " (selected)" suffix added to Text never
			// reaches SelectBranch.
			TreeNode treeNode = new TreeNode(item) { Name = item };
			if (item == selection.GetBranch())
			{
				treeNode.BackColor = System.Drawing.Color.LightGreen;
				treeNode.Text += " (selected)";
			}
			branchTree.Nodes.Add(treeNode);
		}
	}

	private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
	{
		// Makes any mouse button select the clicked node, so Save acts on the node last clicked.
		branchTree.SelectedNode = e.Node;
	}

	private void OnNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
	{
		if (saveButton.Enabled)
		{
			SelectBranch(e.Node?.Name ?? string.Empty);
		}
	}

	private void OnSaveClick(object sender, EventArgs e)
	{
		SelectBranch(branchTree.SelectedNode?.Name ?? string.Empty);
	}

	private void OnCloseClick(object sender, EventArgs e)
	{
		Close();
	}

	private void SelectBranch(string branch)
	{
		// A blank name, as when no node is selected, closes the form without asking Log.
		if (string.IsNullOrWhiteSpace(branch))
		{
			Close();
			return;
		}
		// Subscribed before asking, so that an answer that comes at once is not missed.
		Log.SubscribeBranchChanged(OnBranchChanged);
		// On a false result the handler is removed here; otherwise OnBranchChanged removes it
		// after reporting.
		if (!Log.SelectBranch(selection, branch))
		{
			Log.UnsubscribeBranchChanged(OnBranchChanged);
		}
	}

	private void OnBranchChanged(object sender, bool success)
	{
		if (success)
		{
			MessageBox.Show("It will restart the game at 100% with the new path. Please close this dialog box before launching the game.", "Path successfully changed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		else
		{
			MessageBox.Show("Specified path is not valid! Please enter a path to the game executable file. For example : C:\\WAKFU\\StartWakfu.exe", "Unable to change path...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		Log.UnsubscribeBranchChanged(OnBranchChanged);
		// Invoke runs the close on the form's UI thread, which Close needs if Log raises the
		// callback from another thread.
		Invoke(new Action(CloseForm));
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		closeButton = new Button();
		saveButton = new Button();
		directoryGroup = new GroupBox();
		directoryText = new RichTextBox();
		branchTree = new ExplorerStyleTreeView();
		branchLabel = new Label();
		directoryGroup.SuspendLayout();
		SuspendLayout();
		closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		closeButton.Location = new System.Drawing.Point(445, 309);
		closeButton.Name = "openBtn";
		closeButton.Size = new System.Drawing.Size(87, 27);
		closeButton.TabIndex = 4;
		closeButton.Text = "Close";
		closeButton.UseVisualStyleBackColor = true;
		closeButton.Click += OnCloseClick;
		saveButton.Location = new System.Drawing.Point(15, 309);
		saveButton.Name = "saveBtn";
		saveButton.Size = new System.Drawing.Size(87, 27);
		saveButton.TabIndex = 3;
		saveButton.Text = "Save";
		saveButton.UseVisualStyleBackColor = true;
		saveButton.Click += OnSaveClick;
		directoryGroup.Controls.Add(directoryText);
		directoryGroup.Location = new System.Drawing.Point(335, 14);
		directoryGroup.Name = "groupBox1";
		directoryGroup.Size = new System.Drawing.Size(200, 289);
		directoryGroup.TabIndex = 5;
		directoryGroup.TabStop = false;
		directoryGroup.Text = "General directory (offline)";
		directoryText.Dock = DockStyle.Fill;
		directoryText.Location = new System.Drawing.Point(3, 19);
		directoryText.Name = "rtb";
		directoryText.Size = new System.Drawing.Size(194, 267);
		directoryText.TabIndex = 1;
		directoryText.Text = "";
		branchTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		branchTree.HideSelection = false;
		branchTree.Location = new System.Drawing.Point(15, 33);
		branchTree.Name = "wakfuVersions";
		branchTree.ShowNodeToolTips = true;
		branchTree.Size = new System.Drawing.Size(314, 270);
		branchTree.TabIndex = 1;
		branchTree.NodeMouseClick += OnNodeMouseClick;
		branchTree.NodeMouseDoubleClick += OnNodeMouseDoubleClick;
		branchLabel.AutoSize = true;
		branchLabel.Location = new System.Drawing.Point(12, 15);
		branchLabel.Name = "label1";
		branchLabel.Size = new System.Drawing.Size(80, 15);
		branchLabel.TabIndex = 6;
		branchLabel.Text = "Branch to join:";
		AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(547, 347);
		Controls.Add(branchLabel);
		Controls.Add(directoryGroup);
		Controls.Add(closeButton);
		Controls.Add(saveButton);
		Controls.Add(branchTree);
		Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		Name = "EditorWindow";
		Text = "WakfuEmu Editor";
		directoryGroup.ResumeLayout(false);
		ResumeLayout(false);
		PerformLayout();
	}

	private void CloseForm()
	{
		Close();
	}
}
