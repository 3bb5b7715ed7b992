using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

partial class AboutForm
{
    IContainer components;

    Panel loadingPanel, infoPanel, buttonPanel;
    TableLayoutPanel loadingLayout, infoLayout, detailsLayout;
    Label loadingLabel, titleLabel, versionTitleLabel, nameCaptionLabel, countCaptionLabel, versionCaptionLabel, dateCaptionLabel, nameValueLabel, countValueLabel, versionValueLabel, dateValueLabel;
    ProgressBar loadingProgressBar;
    RichTextBox notesTextBox;
    Button closeButton;
    Button actionButton;
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        loadingPanel = new Panel();
        loadingLayout = new TableLayoutPanel();
        loadingProgressBar = new ProgressBar();
        loadingLabel = new Label();
        infoPanel = new Panel();
        infoLayout = new TableLayoutPanel();
        titleLabel = new Label();
        versionTitleLabel = new Label();
        notesTextBox = new RichTextBox();
        buttonPanel = new Panel();
        detailsLayout = new TableLayoutPanel();
        closeButton = new Button();
        actionButton = new Button();
        nameCaptionLabel = new Label();
        countCaptionLabel = new Label();
        versionCaptionLabel = new Label();
        dateCaptionLabel = new Label();
        nameValueLabel = new Label();
        countValueLabel = new Label();
        versionValueLabel = new Label();
        dateValueLabel = new Label();
        loadingPanel.SuspendLayout();
        loadingLayout.SuspendLayout();
        infoPanel.SuspendLayout();
        infoLayout.SuspendLayout();
        buttonPanel.SuspendLayout();
        detailsLayout.SuspendLayout();
        SuspendLayout();

        loadingPanel.Controls.Add(loadingLayout);
        loadingPanel.Dock = DockStyle.Fill;
        loadingPanel.Location = new System.Drawing.Point(0, 0);
        loadingPanel.Name = StringTable.Lookup(1353986340);
        loadingPanel.Size = new System.Drawing.Size(632, 272);
        loadingPanel.TabIndex = 0;

        loadingLayout.ColumnCount = 1;
        loadingLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        loadingLayout.Controls.Add(loadingProgressBar, 0, 1);
        loadingLayout.Controls.Add(loadingLabel, 0, 0);
        loadingLayout.Dock = DockStyle.Fill;
        loadingLayout.Location = new Point(0, 0);
        loadingLayout.Name = StringTable.Lookup(1353986330);
        loadingLayout.RowCount = 3;
        loadingLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 49.6473F));
        loadingLayout.RowStyles.Add(new RowStyle());
        loadingLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50.35271F));
        loadingLayout.Size = new Size(632, 272);
        loadingLayout.TabIndex = 0;

        loadingProgressBar.Anchor = AnchorStyles.None;
        loadingProgressBar.Location = new Point(201, 126);
        loadingProgressBar.MarqueeAnimationSpeed = 15;
        loadingProgressBar.Name = StringTable.Lookup(1353986310);
        loadingProgressBar.Size = new Size(229, 17);
        loadingProgressBar.Style = ProgressBarStyle.Marquee;
        loadingProgressBar.TabIndex = 1;

        loadingLabel.Anchor = AnchorStyles.Bottom;
        loadingLabel.AutoSize = true;
        loadingLabel.Location = new Point(255, 108);
        loadingLabel.Name = StringTable.Lookup(1353989877);
        loadingLabel.Size = new Size(121, 15);
        loadingLabel.TabIndex = 0;
        loadingLabel.Text = StringTable.Lookup(1353989861);

        infoPanel.Controls.Add(infoLayout);
        infoPanel.Dock = DockStyle.Fill;
        infoPanel.Location = new Point(0, 0);
        infoPanel.Name = StringTable.Lookup(1353989832);
        infoPanel.Size = new Size(632, 272);
        infoPanel.TabIndex = 1;
        infoPanel.Visible = false;

        infoLayout.ColumnCount = 4;
        infoLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5F));
        infoLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
        infoLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
        infoLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5F));
        infoLayout.Controls.Add(titleLabel, 1, 1);
        infoLayout.Controls.Add(versionTitleLabel, 2, 1);
        infoLayout.Controls.Add(notesTextBox, 2, 2);
        infoLayout.Controls.Add(buttonPanel, 2, 3);
        infoLayout.Controls.Add(detailsLayout, 1, 2);
        infoLayout.Dock = DockStyle.Fill;
        infoLayout.Location = new Point(0, 0);
        infoLayout.Name = StringTable.Lookup(1353989818);
        infoLayout.RowCount = 4;
        infoLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 5F));
        infoLayout.RowStyles.Add(new RowStyle());
        infoLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 80F));
        infoLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
        infoLayout.Size = new Size(632, 272);
        infoLayout.TabIndex = 0;

        titleLabel.AutoSize = true;
        titleLabel.Font = new Font(StringTable.Lookup(1354063478), 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        titleLabel.Location = new Point(34, 12);
        titleLabel.Name = StringTable.Lookup(1353989794);
        titleLabel.Size = new Size(107, 21);
        titleLabel.TabIndex = 0;
        titleLabel.Text = StringTable.Lookup(1354060704);

        versionTitleLabel.AutoSize = true;
        versionTitleLabel.Font = new Font(StringTable.Lookup(1354063478), 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        versionTitleLabel.Location = new Point(318, 12);
        versionTitleLabel.Name = StringTable.Lookup(1353989773);
        versionTitleLabel.Size = new Size(134, 21);
        versionTitleLabel.TabIndex = 1;
        versionTitleLabel.Text = StringTable.Lookup(1353986471);

        notesTextBox.Dock = DockStyle.Fill;
        notesTextBox.Location = new Point(318, 36);
        notesTextBox.Name = StringTable.Lookup(1354057568);
        notesTextBox.Size = new Size(278, 194);
        notesTextBox.TabIndex = 2;
        notesTextBox.Text = string.Empty;

        buttonPanel.Controls.Add(closeButton);
        buttonPanel.Controls.Add(actionButton);
        buttonPanel.Dock = DockStyle.Fill;
        buttonPanel.Location = new Point(318, 236);
        buttonPanel.Name = StringTable.Lookup(1353989759);
        buttonPanel.Size = new Size(278, 33);
        buttonPanel.TabIndex = 3;

        detailsLayout.ColumnCount = 2;
        detailsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        detailsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        detailsLayout.Controls.Add(nameCaptionLabel, 0, 1);
        detailsLayout.Controls.Add(countCaptionLabel, 0, 2);
        detailsLayout.Controls.Add(versionCaptionLabel, 0, 4);
        detailsLayout.Controls.Add(dateCaptionLabel, 0, 5);
        detailsLayout.Controls.Add(nameValueLabel, 1, 1);
        detailsLayout.Controls.Add(countValueLabel, 1, 2);
        detailsLayout.Controls.Add(versionValueLabel, 1, 4);
        detailsLayout.Controls.Add(dateValueLabel, 1, 5);
        detailsLayout.Dock = DockStyle.Fill;
        detailsLayout.Location = new Point(34, 36);
        detailsLayout.Name = StringTable.Lookup(1353989728);
        detailsLayout.RowCount = 8;
        detailsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 5.012098F));
        detailsLayout.RowStyles.Add(new RowStyle());
        detailsLayout.RowStyles.Add(new RowStyle());
        detailsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 10.0242F));
        detailsLayout.RowStyles.Add(new RowStyle());
        detailsLayout.RowStyles.Add(new RowStyle());
        detailsLayout.RowStyles.Add(new RowStyle());
        detailsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 84.96371F));
        detailsLayout.Size = new Size(278, 194);
        detailsLayout.TabIndex = 4;

        closeButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
        closeButton.Location = new Point(200, 3);
        closeButton.Name = StringTable.Lookup(1354060108);
        closeButton.Size = new Size(75, 28);
        closeButton.TabIndex = 1;
        closeButton.Text = StringTable.Lookup(1353989740);
        closeButton.UseVisualStyleBackColor = true;
        closeButton.Click += closeButton_Click;

        actionButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
        actionButton.Location = new Point(109, 3);
        actionButton.Name = StringTable.Lookup(1354057632);
        actionButton.Size = new Size(85, 28);
        actionButton.TabIndex = 0;
        actionButton.Text = StringTable.Lookup(1354057622);
        actionButton.UseVisualStyleBackColor = true;

        nameCaptionLabel.Anchor = AnchorStyles.Left;
        nameCaptionLabel.AutoSize = true;
        nameCaptionLabel.Location = new Point(3, 6);
        nameCaptionLabel.Name = StringTable.Lookup(1353989708);
        nameCaptionLabel.Size = new Size(89, 15);
        nameCaptionLabel.TabIndex = 0;
        nameCaptionLabel.Text = StringTable.Lookup(1353989689);

        countCaptionLabel.Anchor = AnchorStyles.Left;
        countCaptionLabel.AutoSize = true;
        countCaptionLabel.Location = new Point(3, 21);
        countCaptionLabel.Name = StringTable.Lookup(1353989671);
        countCaptionLabel.Size = new Size(87, 15);
        countCaptionLabel.TabIndex = 1;
        countCaptionLabel.Text = StringTable.Lookup(1353989651);

        versionCaptionLabel.Anchor = AnchorStyles.Left;
        versionCaptionLabel.AutoSize = true;
        versionCaptionLabel.Location = new Point(3, 49);
        versionCaptionLabel.Name = StringTable.Lookup(1353990136);
        versionCaptionLabel.Size = new Size(91, 15);
        versionCaptionLabel.TabIndex = 2;
        versionCaptionLabel.Text = StringTable.Lookup(1353990118);

        dateCaptionLabel.Anchor = AnchorStyles.Left;
        dateCaptionLabel.AutoSize = true;
        dateCaptionLabel.Location = new Point(3, 64);
        dateCaptionLabel.Name = StringTable.Lookup(1353990093);
        dateCaptionLabel.Size = new Size(79, 15);
        dateCaptionLabel.TabIndex = 3;
        dateCaptionLabel.Text = StringTable.Lookup(1353990072);

        nameValueLabel.Anchor = AnchorStyles.Left;
        nameValueLabel.AutoSize = true;
        nameValueLabel.Location = new Point(142, 6);
        nameValueLabel.Name = StringTable.Lookup(1353990052);
        nameValueLabel.Size = new Size(40, 15);
        nameValueLabel.TabIndex = 4;
        nameValueLabel.Text = StringTable.Lookup(1353990030);

        countValueLabel.Anchor = AnchorStyles.Left;
        countValueLabel.AutoSize = true;
        countValueLabel.Location = new Point(142, 21);
        countValueLabel.Name = StringTable.Lookup(1353990012);
        countValueLabel.Size = new Size(34, 15);
        countValueLabel.TabIndex = 5;
        countValueLabel.Text = StringTable.Lookup(1353989989);

        versionValueLabel.Anchor = AnchorStyles.Left;
        versionValueLabel.AutoSize = true;
        versionValueLabel.Location = new Point(142, 49);
        versionValueLabel.Name = StringTable.Lookup(1353989976);
        versionValueLabel.Size = new Size(40, 15);
        versionValueLabel.TabIndex = 6;
        versionValueLabel.Text = StringTable.Lookup(1353990030);

        dateValueLabel.Anchor = AnchorStyles.Left;
        dateValueLabel.AutoSize = true;
        dateValueLabel.Location = new Point(142, 64);
        dateValueLabel.Name = StringTable.Lookup(1353989955);
        dateValueLabel.Size = new Size(65, 15);
        dateValueLabel.TabIndex = 7;
        dateValueLabel.Text = StringTable.Lookup(1353989931);

        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(632, 272);
        Controls.Add(infoPanel);
        Controls.Add(loadingPanel);
        Font = new Font(StringTable.Lookup(1354063478), 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        Name = StringTable.Lookup(1353989908);
        Text = StringTable.Lookup(1353989889);
        FormClosing += AboutForm_FormClosing;
        Load += AboutForm_Load;
        loadingPanel.ResumeLayout(false);
        loadingLayout.ResumeLayout(false);
        loadingLayout.PerformLayout();
        infoPanel.ResumeLayout(false);
        infoLayout.ResumeLayout(false);
        infoLayout.PerformLayout();
        buttonPanel.ResumeLayout(false);
        detailsLayout.ResumeLayout(false);
        detailsLayout.PerformLayout();
        ResumeLayout(false);

    }
}
