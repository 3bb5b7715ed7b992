/*
 * Login dialog that sends typed or remembered credentials through Log.Login and closes with
 * DialogResult.OK once a successful result arrives. The result comes back through the handler
 * subscribed in the constructor and removed when the form closes. A remembered account is shown
 * with a placeholder password, so an untouched form logs in with the stored ID and cookie.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

public sealed class LoginForm : Form
{
	/// <summary>
	/// Set last in the constructor so that setting the check box there does not save settings
	/// through its change handler.
	/// </summary>
	private bool initialized;

	/// <summary>
	/// Filled only after a successful login.
	/// </summary>
	public string UserName;

	private System.ComponentModel.IContainer components;

	private System.Windows.Forms.TextBox usernameBox;

	private System.Windows.Forms.Panel mainPanel;

	private System.Windows.Forms.Button submitButton;

	private System.Windows.Forms.TextBox passwordBox;

	private Label passwordLabel;

	private Label usernameLabel;

	private Button joinDiscordButton;

	private Button cancelButton;

	private CheckBox rememberCheck;

	public LoginForm()
	{
		InitializeComponent();
		BackColor = AppSettings.Theme.GetCurrent().GetPalette().GetBackColor();
		ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
		Log.SubscribeLoginResult(OnLoginResult);
		rememberCheck.Checked = AppSettings.IsEnabled;
		if (rememberCheck.Checked && AppSettings.Account != null)
		{
			usernameBox.Text = AppSettings.Account.AccountName;
			passwordBox.Text = "54321";
		}
		initialized = true;
	}

	private void LoginForm_Load(object sender, EventArgs e)
	{
		// Without a connection, the dialog cancels itself before it is shown.
		if (!Log.IsConnected())
		{
			base.DialogResult = DialogResult.Cancel;
			Close();
		}
	}

	private void LoginForm_FormClosed(object sender, FormClosedEventArgs e)
	{
		Log.UnsubscribeLoginResult(OnLoginResult);
	}

	private void JoinDiscord_Click(object sender, EventArgs e)
	{
		Process.Start("https://invite.example/community");
	}

	private void ShowMainPanel(object sender, EventArgs e)
	{
		mainPanel.BringToFront();
		base.AcceptButton = submitButton;
		base.CancelButton = cancelButton;
	}

	private void DismissButton_Click(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.Cancel;
		Close();
	}

	private void SubmitButton_Click(object sender, EventArgs e)
	{
		// Stays disabled on success, since the form closes; a failed result enables it again.
		submitButton.Enabled = false;
		// An unchanged sentinel and user name plus a stored account means the saved ID and cookie
		// are used. Any edit to the password or the user name sends the typed credentials.
		if (!passwordBox.Text.Equals("54321") || AppSettings.Account == null || !usernameBox.Text.Equals(AppSettings.Account.AccountName))
		{
			Log.Login(usernameBox.Text, passwordBox.Text, rememberCheck.Checked);
		}
		else
		{
			Log.Login(AppSettings.Account.ID, AppSettings.Account.Cookie);
		}
	}

	private void OnLoginResult(object sender, LoginResultEventArgs result)
	{
		// Uses Invoke for control changes, as the result may arrive off the UI thread; a nonzero
		// Error counts as a failed login.
		if (result.Error != 0)
		{
			submitButton.Invoke(EnableSubmit);
			MessageBox.Show("Invalid username or password.", "Login Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		// Only a result with a nonblank cookie is stored as the remembered account.
		if (rememberCheck.Checked && !string.IsNullOrWhiteSpace(result.Cookie))
		{
			AppSettings.Account = result;
			AppSettings.SaveSettings();
		}
		UserName = usernameBox.Text;
		base.DialogResult = DialogResult.OK;
		Invoke(CloseForm);
	}

	private void RememberCheck_CheckedChanged(object sender, EventArgs e)
	{
		// Saves the preference at once, except for the initial value set in the constructor.
		if (initialized)
		{
			AppSettings.IsEnabled = rememberCheck.Checked;
			AppSettings.SaveSettings();
		}
	}

	private void CancelButton_Click(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.Cancel;
		Close();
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
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
		usernameBox = new System.Windows.Forms.TextBox();
		joinDiscordButton = new System.Windows.Forms.Button();
		mainPanel = new System.Windows.Forms.Panel();
		rememberCheck = new System.Windows.Forms.CheckBox();
		cancelButton = new System.Windows.Forms.Button();
		submitButton = new System.Windows.Forms.Button();
		passwordBox = new System.Windows.Forms.TextBox();
		passwordLabel = new System.Windows.Forms.Label();
		usernameLabel = new System.Windows.Forms.Label();
		mainPanel.SuspendLayout();
		SuspendLayout();
		usernameBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		usernameBox.Location = new System.Drawing.Point(14, 29);
		usernameBox.Name = "UsernameBox";
		usernameBox.Size = new System.Drawing.Size(208, 23);
		usernameBox.TabIndex = 0;
		joinDiscordButton.Location = new System.Drawing.Point(13, 128);
		joinDiscordButton.Name = "JoinDiscord";
		joinDiscordButton.Size = new System.Drawing.Size(87, 27);
		joinDiscordButton.TabIndex = 1;
		joinDiscordButton.Text = "Discord";
		joinDiscordButton.UseVisualStyleBackColor = true;
		joinDiscordButton.Click += JoinDiscord_Click;
		mainPanel.Controls.Add(joinDiscordButton);
		mainPanel.Controls.Add(rememberCheck);
		mainPanel.Controls.Add(cancelButton);
		mainPanel.Controls.Add(submitButton);
		mainPanel.Controls.Add(passwordBox);
		mainPanel.Controls.Add(passwordLabel);
		mainPanel.Controls.Add(usernameLabel);
		mainPanel.Controls.Add(usernameBox);
		mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		mainPanel.Location = new System.Drawing.Point(0, 0);
		mainPanel.Name = "MainPanel";
		mainPanel.Size = new System.Drawing.Size(327, 167);
		mainPanel.TabIndex = 2;
		rememberCheck.AutoSize = true;
		rememberCheck.Location = new System.Drawing.Point(14, 103);
		rememberCheck.Name = "RememberCheck";
		rememberCheck.Size = new System.Drawing.Size(104, 19);
		rememberCheck.TabIndex = 6;
		rememberCheck.Text = "Remember me";
		rememberCheck.UseVisualStyleBackColor = true;
		rememberCheck.CheckedChanged += RememberCheck_CheckedChanged;
		cancelButton.Location = new System.Drawing.Point(228, 128);
		cancelButton.Name = "CancelButton";
		cancelButton.Size = new System.Drawing.Size(87, 27);
		cancelButton.TabIndex = 5;
		cancelButton.Text = "Cancel";
		cancelButton.UseVisualStyleBackColor = true;
		cancelButton.Click += CancelButton_Click;
		submitButton.Location = new System.Drawing.Point(228, 28);
		submitButton.Name = "SubmitButton";
		submitButton.Size = new System.Drawing.Size(87, 69);
		submitButton.TabIndex = 4;
		submitButton.Text = "Submit";
		submitButton.UseVisualStyleBackColor = true;
		submitButton.Click += SubmitButton_Click;
		passwordBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		passwordBox.Location = new System.Drawing.Point(14, 74);
		passwordBox.Name = "PasswordBox";
		passwordBox.Size = new System.Drawing.Size(208, 23);
		passwordBox.TabIndex = 3;
		passwordBox.UseSystemPasswordChar = true;
		passwordLabel.AutoSize = true;
		passwordLabel.Location = new System.Drawing.Point(14, 55);
		passwordLabel.Name = "PasswordLabel";
		passwordLabel.Size = new System.Drawing.Size(57, 15);
		passwordLabel.TabIndex = 2;
		passwordLabel.Text = "Password";
		usernameLabel.AutoSize = true;
		usernameLabel.Location = new System.Drawing.Point(10, 10);
		usernameLabel.Name = "UsernameLabel";
		usernameLabel.Size = new System.Drawing.Size(60, 15);
		usernameLabel.TabIndex = 1;
		usernameLabel.Text = "Username";
		AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(327, 167);
		base.Controls.Add(mainPanel);
		base.Font = new System.Drawing.Font("Open Sans", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		base.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
		base.Name = "LoginForm";
		Text = "CalroVan";
		base.FormClosed += LoginForm_FormClosed;
		base.Load += LoginForm_Load;
		mainPanel.ResumeLayout(false);
		mainPanel.PerformLayout();
		ResumeLayout(false);
	}

	private void CloseForm()
	{
		Close();
	}

	private void EnableSubmit()
	{
		submitButton.Enabled = true;
	}
}
