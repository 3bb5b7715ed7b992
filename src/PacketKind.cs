/// <summary>
/// The int16 that opens every packet after the handshake. The client sends the requests; the
/// login server answers with the replies, which Log.Dispatch decodes.
/// </summary>
internal enum PacketKind : short
{
    /// <summary>Client: user name, password, and whether to be remembered (bool).</summary>
    Login = 1,

    /// <summary>Client: account id (int32) and the cookie of a remembered login.</summary>
    LoginWithCookie = 2,

    /// <summary>Client: the program's version; the server answers with Status.</summary>
    Version = 3,

    /// <summary>Client: the server whose branches are wanted; the server answers with Branches.</summary>
    BranchList = 4,

    /// <summary>Client: the server and the branch to switch to; the server answers with BranchChanged.</summary>
    SelectBranch = 5,

    /// <summary>Server: error (int32, 0 = success), account id (int32), account name, cookie.</summary>
    LoginResult = 101,

    /// <summary>Server: its name, the count of accounts logged in (int32) and its date.</summary>
    Status = 102,

    /// <summary>Server: the server asked about, then a count (int16) of branch names.</summary>
    Branches = 103,

    /// <summary>Server: whether the branch was switched (bool).</summary>
    BranchChanged = 104
}
