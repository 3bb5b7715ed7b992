using System;
using System.Drawing;
using System.Linq;
using Xunit;

/// <summary>
/// The pulse generator (id 64). PulseGenerator and its sweep settings cannot be built here (their
/// field initializers and limits parse hidden defaults), so these tests check what runs without an
/// instance: its static setup, its limits' resource and the duty-cycle bar.
/// </summary>
public class PulseGeneratorTests
{
    [Fact]
    public void TheTrapezoidOffersElevenRiseTimesAndTheLimitsResourceShipsUnderItsHiddenName()
    {
        string[] names = new PulseGenerator.RiseTimeConverter().GetStandardValues(null).Cast<string>().ToArray();
        Assert.Equal(11, names.Length);
        for (int index = 0; index < names.Length; index++)
        {
            var selection = new PulseGenerator.TrapezoidSettings.RiseTimeSelection { Value = names[index] };
            Assert.Equal(index, Array.FindIndex(names, selection.Matches));
        }
        Assert.Equal(StringTable.Lookup(1354063133), LocalizedText.GetText01());
        Assert.Equal(StringTable.Lookup(1354062375), LocalizedText.GetText15());
    }

    [Fact]
    public void TheDutyCycleBarFillsItsShareOfItsWidth()
    {
        using (var bar = new LevelProgressBar { Size = new Size(102, 22), Maximum = 25, Value = 20 })
        using (var bitmap = new Bitmap(102, 22))
        {
            bar.BackColor = Color.Goldenrod;
            bar.ForeColor = Color.Gold;
            bar.DrawToBitmap(bitmap, new Rectangle(0, 0, 102, 22));
            // 20 of 25 fills 80 of the 100 pixels inside the border with the bands' gradient; the
            // rest stays the plain back colour.
            Assert.Equal(80, bar.GetFillBounds().Width);
            Assert.NotEqual(Color.Goldenrod.ToArgb(), bitmap.GetPixel(75, 12).ToArgb());
            Assert.Equal(Color.Goldenrod.ToArgb(), bitmap.GetPixel(85, 12).ToArgb());
        }
    }
}
