using System.Globalization;
using UnitsNet;
using Xunit;

/// <summary>
/// The pulse controller (id 33). PulseController, PulseSweep and SweepScanner cannot be built here
/// (their field initializers parse hidden defaults), so only what runs without an instance is tested.
/// </summary>
public class PulseControllerTests
{
    [Fact]
    public void TheDutyCycleConverterTakesABareNumberInPercent()
    {
        var converter = new RatioConverter();
        Assert.Equal(Ratio.FromPercent(12.5), converter.ConvertFrom(null, CultureInfo.InvariantCulture, "12.5"));
        Assert.Equal(Ratio.FromPercent(50), converter.ConvertFrom(null, CultureInfo.InvariantCulture, "50 %"));
    }

    [Fact]
    public void CurrentAndFrequencyAreReadWithTheCaseOfTheirUnits()
    {
        // Lower-cased, "mA" and "MHz" would each match two units (mA and MA, MHz and mHz).
        Assert.Equal(ElectricCurrent.FromMilliamperes(5), new CurrentConverter().ConvertFrom(null, CultureInfo.InvariantCulture, "5 mA"));
        Assert.Equal(Frequency.FromMegahertz(2), new FrequencyConverter().ConvertFrom(null, CultureInfo.InvariantCulture, "2 MHz"));
    }
}
