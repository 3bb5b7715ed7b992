using System.Windows.Forms;

/// <summary>
/// Base of the program's tool windows (device, log and chart windows).
/// </summary>
public class BaseForm : Form
{
}
