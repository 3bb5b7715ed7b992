/// <summary>
/// What the server picker works on: the login server whose branches it lists, and the branch
/// chosen there, which the settings keep.
/// </summary>
internal sealed class BranchSelection
{
    public readonly string Server;

    public BranchSelection(string server)
    {
        Server = server;
    }

    public string GetBranch()
    {
        return AppSettings.Branch;
    }

    public void SetBranch(string branch)
    {
        AppSettings.Branch = branch;
        AppSettings.SaveSettings();
    }
}
