// The docking copy calls DockPanelSuite's types by their names; ContentPane stands for its FloatWindow, a
// name that the project's own FloatWindow.cs (left out of the build) holds.
global using WeifenLuo.WinFormsUI.Docking;
global using ContentPane = WeifenLuo.WinFormsUI.Docking.FloatWindow;
