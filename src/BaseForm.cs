using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Base of the program's tool windows (device, log and chart windows): each docks in the main
/// window's dock area.
/// </summary>
public class BaseForm : DockContent
{
}
