using System;

/// <summary>
/// The server's answer to a login: Error is 0 on success; the account's name, id and cookie let a
/// remembered login be sent again.
/// </summary>
public sealed class LoginResultEventArgs : EventArgs
{
    public int Error { get; set; }

    public string AccountName { get; set; }

    public int ID { get; set; }

    public string Cookie { get; set; }
}
