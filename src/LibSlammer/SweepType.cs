namespace LibSlammer
{
    /// <summary>
    /// How a frequency sweep steps: by a fixed increment, or by a fixed count of steps a decade.
    /// </summary>
    public enum SweepType
    {
        Linear,
        Logarithmic
    }
}
