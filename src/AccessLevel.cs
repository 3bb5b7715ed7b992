/// <summary>
/// The level a console command asks of its sender.
/// </summary>
internal enum AccessLevel
{
    Admin
}
