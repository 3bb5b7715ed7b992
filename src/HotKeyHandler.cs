/// <summary>
/// Called by HotKeyRegistration when a device of its interface class arrives or is removed.
/// </summary>
internal delegate void HotKeyHandler(object sender, HotKeyEventArgs e);
