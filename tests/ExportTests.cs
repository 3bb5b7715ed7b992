using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class ExportTests
{
    private static readonly double[] Samples = { 3, 7, 2, 9, 4, 6, 1, 8 };

    // A titled red line of eight samples on the default axes.
    private static Document2 LineChart(out ChartSeries2 line)
    {
        var model = new Document2();
        model.SetTitle("Voltage");
        line = new ChartSeries2();
        line.LineStyle(NamedColors.Red);
        for (int i = 0; i < Samples.Length; i++)
            line.GetPoints().Add(new DoublePoint(i, Samples[i]));
        model.GetSeries().Add(line);
        return model;
    }

    private static ArgbColor[,] ToPixels(Bitmap bitmap)
    {
        var pixels = new ArgbColor[bitmap.Width, bitmap.Height];
        for (int x = 0; x < bitmap.Width; x++)
            for (int y = 0; y < bitmap.Height; y++)
            {
                Color c = bitmap.GetPixel(x, y);
                pixels[x, y] = ArgbColor.FromArgb(c.A, c.R, c.G, c.B);
            }
        return pixels;
    }

    private static ArgbColor ToArgb(Color c) => ArgbColor.FromArgb(c.A, c.R, c.G, c.B);

    private static bool IsRedNear(Bitmap bitmap, double x, double y)
    {
        for (int dx = -1; dx <= 1; dx++)
            for (int dy = -1; dy <= 1; dy++)
            {
                Color c = bitmap.GetPixel((int)Math.Round(x) + dx, (int)Math.Round(y) + dy);
                if (c.R > 200 && c.G < 90 && c.B < 90)
                    return true;
            }
        return false;
    }

    // The saved PDF as text, one character a byte.
    private static string SavePdf(PageDrawer drawer)
    {
        using (var stream = new MemoryStream())
        {
            drawer.SaveTo(stream);
            return new string(stream.ToArray().Select(b => (char)b).ToArray());
        }
    }

    // Each stream of the PDF with the length its dictionary declares.
    private static List<(int Declared, string Data)> Streams(string pdf)
    {
        var streams = new List<(int, string)>();
        string lengthKey = Regex.Escape(StringTable.Lookup(1354097780));
        foreach (Match m in Regex.Matches(pdf, lengthKey + @" (\d+)[^\n]*>>\nstream\n"))
        {
            int end = pdf.IndexOf("\nendstream\n", m.Index + m.Length, StringComparison.Ordinal);
            streams.Add((int.Parse(m.Groups[1].Value), pdf.Substring(m.Index + m.Length, end - m.Index - m.Length)));
        }
        return streams;
    }

    [Fact]
    public void PngExportIsTheRenderedChartAndTheProjectsEncoderKeepsItsPixels()
    {
        var model = LineChart(out ChartSeries2 line);
        var exporter = new ImageExporter();
        exporter.SetWidth(300);
        exporter.SetHeight(200);
        byte[] png;
        using (var stream = new MemoryStream())
        {
            exporter.Export(model, stream);
            png = stream.ToArray();
        }

        // GDI+ decodes it: the project's PngImageReader stops at its hidden chunk names here.
        using (var bitmap = new Bitmap(new MemoryStream(png)))
        {
            Assert.Equal(new Size(300, 200), bitmap.Size);
            Assert.Equal(Color.FromArgb(255, 255, 255, 255), bitmap.GetPixel(1, 198));
            for (int i = 0; i < Samples.Length; i++)
                Assert.True(IsRedNear(bitmap, line.XAxis().Transform(i), line.YAxis().Transform(Samples[i])), $"sample {i}");

            // The heat map's PNG encoder writes the same pixels.
            ArgbColor[,] pixels = ToPixels(bitmap);
            byte[] encoded = new ChecksumHelper(new PngOptions()).ToBitmapBytes(pixels);
            using (var decoded = new Bitmap(new MemoryStream(encoded)))
            {
                Assert.Equal(bitmap.Size, decoded.Size);
                for (int x = 0; x < decoded.Width; x++)
                    for (int y = 0; y < decoded.Height; y++)
                        Assert.Equal(pixels[x, y], ToArgb(decoded.GetPixel(x, y)));
            }
        }
    }

    [Fact]
    public void BmpOfTheRenderedChartReadsBackWithItsSizeResolutionAndPixels()
    {
        var model = LineChart(out _);
        var exporter = new ImageExporter();
        exporter.SetWidth(120);
        exporter.SetHeight(80);
        using (Bitmap bitmap = exporter.Render(model))
        {
            ArgbColor[,] pixels = ToPixels(bitmap);
            var options = new BmpOptions { HorizontalDpi = 192, VerticalDpi = 72 };
            byte[] bmp = ImageFile.FromPixels(pixels, ImageFormat.Bmp, options).GetSourceBytes();

            var read = new ImageFile(bmp);
            Assert.Equal(ImageFormat.Bmp, read.GetFormat());
            Assert.Equal(120, read.GetWidth());
            Assert.Equal(80, read.GetHeight());
            Assert.Equal(32, read.GetBitDepth());
            Assert.InRange(read.GetDpiX(), 191.5, 192.5);
            Assert.InRange(read.GetDpiY(), 71.5, 72.5);
            ArgbColor[,] back = read.GetPixels();
            for (int x = 0; x < 120; x++)
                for (int y = 0; y < 80; y++)
                    Assert.Equal(pixels[x, y], back[x, y]);

            // Row y = 0 is stored first, which other readers show at the bottom.
            using (var decoded = new Bitmap(new MemoryStream(bmp)))
                for (int x = 0; x < 120; x += 7)
                    Assert.Equal(pixels[x, 5], ToArgb(decoded.GetPixel(x, 74)));
        }
    }

    [Fact]
    public void PdfExportWritesEveryObjectAndTheFontsOfItsText()
    {
        var model = LineChart(out _);
        var drawer = new PageDrawer(600, 400, NamedColors.White);
        ((Element2)model).Update(true);
        ((Element2)model).Render(drawer, 600, 400);
        string pdf = SavePdf(drawer);

        // Objects are numbered from 1 in order and each is closed.
        List<int> numbers = Regex.Matches(pdf, @"(?m)^(\d+) 0 obj$").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
        Assert.Equal(Enumerable.Range(1, numbers.Count), numbers);
        Assert.Equal(numbers.Count, Regex.Matches(pdf, "(?m)^endobj$").Count);

        // The page's drawing is one stream of the length its dictionary gives.
        var streams = Streams(pdf);
        Assert.Single(streams);
        Assert.True(streams[0].Data.Length > 1000);
        Assert.Equal(streams[0].Declared, streams[0].Data.Length);

        // The tick labels are in Helvetica and the bold title in Helvetica-Bold, each font added once.
        string name = Regex.Escape(StringTable.Lookup(1354069760));
        Assert.Single(Regex.Matches(pdf, name + @"Helvetica >>"));
        Assert.Single(Regex.Matches(pdf, name + @"Helvetica-Bold >>"));
    }

    [Fact]
    public void PdfImageHoldsTheColoursAndTheAlphaInAscii85()
    {
        // Three pixels in a row: a full group, an all-zero group and a part group of colour bytes,
        // and a part group of alpha bytes.
        var pixels = new ArgbColor[3, 1];
        pixels[0, 0] = ArgbColor.FromArgb(255, 255, 0, 0);
        pixels[1, 0] = ArgbColor.FromArgb(0, 0, 0, 0);
        pixels[2, 0] = ArgbColor.FromArgb(0, 0, 0, 0);
        ImageFile image = ImageFile.FromPixels(pixels, ImageFormat.Bmp, null);
        var drawer = new PageDrawer(100, 100, NamedColors.Transparent);
        drawer.ApplyStyle(image, 0, 0, 3, 1, 10, 10, 30, 10, 1, false);
        string pdf = SavePdf(drawer);

        string end = StringTable.Lookup(1354100389);
        var data = Streams(pdf).Where(s => s.Data.EndsWith(end)).ToList();
        Assert.Equal(2, data.Count);
        Assert.All(data, s => Assert.Equal(s.Declared, s.Data.Length));
        var decoded = data.Select(s => Ascii85Decoder.Decode(s.Data.Substring(0, s.Data.Length - end.Length))).ToList();
        Assert.Equal(new byte[] { 255, 0, 0, 0, 0, 0, 0, 0, 0 }, decoded[0]);
        Assert.Equal(new byte[] { 255, 0, 0 }, decoded[1]);
        Assert.Contains("z", data[0].Data);
    }

    [Fact]
    public void TextReportHasTheHeadingsTheSeriesDataTableAndTheVersion()
    {
        var model = LineChart(out _);
        string[] lines = model.ToDocumentString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

        // The top heading is underlined to its length; the next level is not.
        int log = Array.IndexOf(lines, "Log");
        Assert.Equal(string.Concat(Enumerable.Repeat(StringTable.Lookup(1354099059), 3)), lines[log + 1]);
        Assert.Equal(string.Empty, lines[Array.IndexOf(lines, "Level") + 1]);

        // The series' data is the third titled table: a header row, then a row for each point.
        string left = StringTable.Lookup(1354099051), inner = StringTable.Lookup(1354099036), right = StringTable.Lookup(1354099030);
        int header = Array.IndexOf(lines, left + "logger" + inner + "level" + right);
        Assert.Equal(string.Format(StringTable.Lookup(1354099114), 3, "Data"), lines[header - 2]);
        string[] rows = lines.Skip(header + 1).TakeWhile(l => l.Length > 0).ToArray();
        Assert.Equal(Samples.Length, rows.Length);
        Assert.All(rows, r => Assert.Equal(left + "      " + inner + "     " + right, r));

        Version version = typeof(Document2).Assembly.GetName().Version;
        Assert.Contains("Client assembly v" + version.ToString(3), lines);
    }

    [Theory]
    [InlineData(4000, false, 0)]
    [InlineData(6, true, 1)]
    [InlineData(4000, true, 2)]
    public void InflaterReadsWhatDeflateStreamWrites(int length, bool text, int blockType)
    {
        // Random bytes don't compress, so they go in a stored block; text gets Huffman codes.
        var random = new Random(7);
        byte[] data = Enumerable.Range(0, length).Select(i => (byte)(text ? 'a' + i % 7 * random.Next(2) : random.Next(256))).ToArray();
        byte[] deflated;
        using (var buffer = new MemoryStream())
        {
            using (var deflate = new DeflateStream(buffer, CompressionMode.Compress))
                deflate.Write(data, 0, data.Length);
            deflated = buffer.ToArray();
        }
        // The first block's type: stored, fixed codes or codes sent in the block.
        Assert.Equal(blockType, (deflated[0] >> 1) & 3);
        Assert.Equal(data, Inflater.Inflate(deflated));
    }
}
