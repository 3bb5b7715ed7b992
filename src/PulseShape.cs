/// <summary>
/// The form of pulse that <see cref="PulseChart"/> draws.
/// </summary>
public enum PulseShape
{
    Single,
    Burst,
    Train
}
